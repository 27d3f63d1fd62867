// The game's data assets in their plainest working form (what the project's ScriptableObject assets would hold):
// weapons, zombies, levels of every quest type, world and bunker data, boxes, paths, sizes, stats, XP table, tutorial.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using A = TutorialActionType;

/// <summary>
/// Builds every data object the game reads, in one pass where order matters: weapons and zombies
/// come first because Mode indexes both, and the world, boxes, path meshes, sizes, level and stat
/// tables and the tutorial follow. New creates each ScriptableObject and records it in Assets. The
/// closing loop passes every recorded asset to Kit.Fill, while plain objects such as survivors,
/// world sizes, level-mode holders and tutorial steps are never passed. Build also writes store
/// prices into Billing.StoreService.prices, and its lists are read by BootScene and GameScene.
/// </summary>
public static class GameData
{
    /// <summary>
    /// Every ScriptableObject made through New, in creation order. Build replaces this list before
    /// it creates anything.
    /// </summary>
    public static List<ScriptableObject> Assets = new List<ScriptableObject>();
    public static List<WeaponData> Weapons;
    public static List<ZombieData> Zombies;
    public static List<GameLevelTypeData> LevelModes;
    public static WorldTerrainData World;
    public static BunkerData Heliport;
    public static List<BoxData> Boxes;
    public static PathHelperData PathHelper;
    public static List<WorldSize> WorldSizes;
    public static WorldSize MenuSize;
    public static LevelDataContainer LevelTable;
    public static PlayerStatsContainer Stats;
    public static TutorialManagerHolder Tutorial;
    public static List<SurvivorTypeData> Survivors;
    public static List<BunkerObstacleData> Furniture;

    public static Mesh Mesh(string name) => new Mesh { name = name };
    /// <summary>
    /// Makes n named meshes numbered from 0. For example, Meshes("tree", 3) gives tree0, tree1 and
    /// tree2.
    /// </summary>
    public static List<Mesh> Meshes(string name, int n) => Enumerable.Range(0, n).Select(i => Mesh(name + i)).ToList();

    /// <summary>
    /// Only objects created here land in Assets and therefore reach Kit.Fill at the end of Build.
    /// </summary>
    static T New<T>(string name) where T : ScriptableObject
    {
        T a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        Assets.Add(a);
        return a;
    }

    public static void Build()
    {
        // Starting a new list means a second Build does not pass the first run's assets to
        // Kit.Fill again.
        Assets = new List<ScriptableObject>();

        // id, type, force, armor, rate, distance, uses, day it unlocks, box level (0: found on the floor), in shop
        Weapons = new List<WeaponData> {
            Weapon(0, WeaponType.Melee, 1, 0, 0.5f, 1.5f, 0, 0, 5, false),          // fists: the infinite starting weapon
            Weapon(1, WeaponType.Melee, 2, 0, 0.6f, 1.5f, 12, 0, 0, true),
            Weapon(2, WeaponType.Melee, 3, 1, 0.8f, 1.5f, 10, 1, 0, true),
            Weapon(3, WeaponType.Melee, 4, 1, 0.9f, 1.5f, 10, 2, 1, true),
            Weapon(4, WeaponType.Melee, 4, 2, 0.7f, 1.5f, 12, 4, 1, true),
            Weapon(5, WeaponType.Distance, 3, 0, 0.8f, 4f, 8, 30, 2, true),      // the tutorial box's weapon
            Weapon(6, WeaponType.Distance, 5, 1, 1.2f, 3f, 6, 3, 2, true),
            Weapon(7, WeaponType.Distance, 6, 0, 1f, 5f, 6, 6, 3, true),
            Weapon(8, WeaponType.Distance, 4, 0, 1f, 4.5f, 8, 5, 2, true),
            Weapon(9, WeaponType.Melee, 8, 2, 0.4f, 1.5f, 20, 40, 4, true),       // bought in the store
        };
        // Weapons[n] is the weapon with id n only because the list is written in id order; Mode
        // and GameScene index it that way. Weapon 9 is sold as a purchase, and its bundle name
        // doubles as the store product id whose price is set just below.
        Weapons[9].iap = true;
        Weapons[9].bundleName = "com.zombiegame.chainsaw";
        // the store's catalogue: the price StoreService.LocalizedPrice gives for each product
        foreach (var (id, price) in new[] { (Weapons[9].bundleName, "4,99 $"), ("com.zombiegame.gold1", "0,99 $"), ("com.zombiegame.gold2", "2,99 $"), ("com.zombiegame.gold3", "7,99 $") })
            Billing.StoreService.prices[id] = price;
        // Weapon sets rechargeTime to 120 + 60 × box level, which would give the fists (box level
        // 5) 420, so the value is overridden to 0 here.
        Weapons[0].rechargeTime = 0;

        // type, day it appears, life, force (at least the best armour: a hit never heals), attack rate, reach, speed, sight, translation key
        Zombies = new List<ZombieData> {
            Zombie(ZombieType._PALETO, 1, 3, 2, 1.2f, 1, 1.5f, 3f, 0),
            Zombie(ZombieType.GRANJERO, 3, 4, 2, 1.5f, 3, 1.2f, 4f, 2),
            Zombie(ZombieType.ESQUELETOS_ARQUEROS, 5, 4, 3, 1.6f, 4, 1.3f, 5f, 4),
            Zombie(ZombieType.MJ, 7, 6, 3, 2f, 3, 1.4f, 5f, 3),
        };

        // These holders contain 11, 6, 5, 5 and 5 levels. Mode reads Weapons and Zombies, so this
        // list must be built after both.
        LevelModes = new List<GameLevelTypeData> {
            Mode(QuestType.COLLECT_ADN, 11, LevelType.NORMAL),
            Mode(QuestType.COLLECT_GOLD, 6, LevelType.COLLECT_GOLD),
            Mode(QuestType.RESCUE_BLACKSMITH, 5, LevelType.RESCUE),
            Mode(QuestType.RESCUE_FARMER, 5, LevelType.RESCUE),
            Mode(QuestType.RESCUE_SCIENTIST, 5, LevelType.RESCUE),
        };
        // Level 0 of the first mode has its level set back to 0 by Mode. Its size and both spawn
        // lists, already built by Mode, are replaced here.
        GameLevelData tutorial = LevelModes[0].levels[0];       // day level 0 is the tutorial's fixed map
        tutorial.width = 8; tutorial.height = 35;
        // Ten of the first zombie are placed, and one of them counts toward the quest.
        tutorial.zombies = new List<LevelEditorZombie> { new LevelEditorZombie { data = Zombies[0], amount = 10, questAmount = 1 } };
        // The tutorial level offers only weapon 5, with 8 uses.
        tutorial.weapons = new List<LevelEditorWeapon> { new LevelEditorWeapon { data = Weapons[5], useAmount = 8 } };

        // Furniture holds gold in gold levels (GenerateBunkerObstacle keeps its action only there)
        const BunkerObstaclePosition sides = BunkerObstaclePosition.TOP | BunkerObstaclePosition.RIGHT | BunkerObstaclePosition.BOTTOM | BunkerObstaclePosition.LEFT;
        // The positions combine with |, so each obstacle holds a set of allowed places. "any" is
        // the four sides plus the centre.
        const BunkerObstaclePosition any = sides | BunkerObstaclePosition.CENTER;
        // Every furniture item has containsGold set, so Obstacle caps each one at maxAmount 2.
        Furniture = new List<BunkerObstacleData> {
            Obstacle("wardrobe", 10, PoolItemType.WARDROBE, 2, sides, ObstaclePriority.HIGH, true),
            Obstacle("fridge", 11, PoolItemType.FRIDGE, 1, sides, ObstaclePriority.HIGH, true),
            Obstacle("chest", 12, PoolItemType.CHEST, 1, any, ObstaclePriority.MEDIUM, true),
            Obstacle("box", 13, PoolItemType.BOX, 1, any, ObstaclePriority.MEDIUM, true),
            Obstacle("cash register", 14, PoolItemType.CASH_REGISTER, 1, sides, ObstaclePriority.LOW, true),
            Obstacle("breakable", 15, PoolItemType.BREAKABLE, 1, any, ObstaclePriority.LOW, true),
        };
        // CENTER | sides is the same set as "any". Because the pool type is
        // DEFAULT_BUNKER_OBSTACLE, Obstacle marks the table as a default obstacle.
        var table = Obstacle("table", 20, PoolItemType.DEFAULT_BUNKER_OBSTACLE, 2, BunkerObstaclePosition.CENTER | sides, ObstaclePriority.MEDIUM, false);
        var plant = Obstacle("plant", 21, PoolItemType.DEFAULT_BUNKER_OBSTACLE, 1, any, ObstaclePriority.LOW, false);

        World = New<WorldTerrainData>("ForestWorld");
        // The wood house gets the five furniture items other than the cash register, plus the
        // table and the plant, for seven in all. The store gets all six furniture items plus the
        // plant.
        World.bunkers = new List<BunkerData> {
            Bunker("WoodHouse", BunkerType.Wood, Furniture.Where(f => f.poolType != PoolItemType.CASH_REGISTER).Concat(new[] { table, plant })),
            Bunker("Store", BunkerType.Store, Furniture.Concat(new[] { plant })),
        };
        // vegetation on the forest's wall blocks, one kind per priority MathUtilities can choose
        World.obstacles = new List<BunkerObstacleData> {
            Obstacle("tree", 1, PoolItemType.DEFAULT_BUNKER_OBSTACLE, 1, any, ObstaclePriority.HIGH, false),
            Obstacle("bush", 2, PoolItemType.DEFAULT_BUNKER_OBSTACLE, 1, any, ObstaclePriority.MEDIUM, false),
            Obstacle("rock", 3, PoolItemType.DEFAULT_BUNKER_OBSTACLE, 1, any, ObstaclePriority.LOW, false),
        };
        // The heliport is a bunker with no obstacles and a height of 0.5.
        Heliport = Bunker("Heliport", BunkerType.Heliport, new BunkerObstacleData[0]);
        Heliport.bunkerHeight = 0.5f;

        // One box exists per pickup type, including None.
        Boxes = new List<BoxData> { Box(PickUpType.Weapon), Box(PickUpType.Coins), Box(PickUpType.Life), Box(PickUpType.None) };

        PathHelper = New<PathHelperData>("PathHelper");
        PathHelper.path_connections = new List<PathBlockConnection>();
        Connection[] sidesC = { Connection.UP_CENTER, Connection.DOWN_CENTER, Connection.LEFT, Connection.RIGHT };
        // Every non-empty combination of the four side connections gets one mesh, and bit i of the
        // mask picks sidesC[i]. For example, mask 5 sets bits 0 and 2, which gives UP_CENTER |
        // LEFT with mesh "path5". Mask 0 is skipped, so there are 15 entries.
        for (int mask = 1; mask < 16; mask++)
        {
            Connection c = Connection.NONE;
            for (int i = 0; i < 4; i++) if ((mask & (1 << i)) != 0) c |= sidesC[i];
            PathHelper.path_connections.Add(new PathBlockConnection(c, Mesh("path" + mask)));
        }

        // Size divides the block count by the minimum width using integer division: 150/7 = 21,
        // 250/8 = 31 and 400/10 = 40 rows.
        WorldSizes = new List<WorldSize> { Size(150, 7, 8, 0, 10), Size(250, 8, 10, 5, 25), Size(400, 10, 12, 15, 100) };
        MenuSize = new WorldSize(9, 56);

        LevelTable = New<LevelDataContainer>("PlayerLevels");
        LevelTable.GenerateLevels();
        Stats = New<PlayerStatsContainer>("PlayerStats");
        // Two stats are defined, each with a base value and a multiplier; GenerateLevels is called
        // only after this list is assigned.
        Stats.stats = new List<PlayerStatData> {
            new PlayerStatData { statType = PlayerStat.LIFE, baseValue = 20, multiplier = 5 },
            new PlayerStatData { statType = PlayerStat.SPEED, baseValue = 2.5f, multiplier = 0.07f },
        };
        Stats.GenerateLevels();

        // One survivor type exists per rescue quest. Each has six meshes and six names, for
        // example "herrero 1" to "herrero 6".
        Survivors = new List<SurvivorTypeData> {
            Survivor(QuestType.RESCUE_BLACKSMITH, "herrero"), Survivor(QuestType.RESCUE_FARMER, "granjero"), Survivor(QuestType.RESCUE_SCIENTIST, "cientifico"),
        };

        Tutorial = New<TutorialManagerHolder>("Tutorial");
        Tutorial.tutorialSteps = new List<TutorialStep> {
            // step 0: the tutorial level, its events in order (action 7 is the one ZombieBehaviour watches)
            Step(TutorialStepType.MAIN, 0,
                Act(null, 0, A.FadeAndWait, false, false),                 // 0 the helicopter brings the player
                Act("tuto_bienvenida", 0, tap: true),                      // 1
                Act("tuto_mover", 0, ev: 0),                               // 2 walk north
                Act("tuto_casa", 0, ev: 1),                                // 3 open the house
                Act("tuto_caja", 0, ev: 2, interact: false),               // 4 the box
                Act("tuto_arma", 3, ev: 3, interact: false),               // 5 its weapon
                Act("tuto_ataque", 0, A.LifeTime, ev: 4, life: 4),         // 6 life and automatic attack (timed: a checkpoint never skips it)
                Act("tuto_zombie", 0, ev: 7),                              // 7 kill the zombie before it sees you
                Act("tuto_adn", 0, ev: 8, interact: false),                // 8 its DNA
                Act(null, 0, ev: 9),                                       // 9 taken
                Act("tuto_mision", 0, ev: -1, tap: true),                  // 10 the mission widget
                Act("tuto_mover", 0, ev: 10),                              // 11 through the gap of the wall
                Act("tuto_trampilla", 0, ev: 11),                          // 12 the camera shows the trap door
                Act("tuto_salida", 0, ev: 12)),                            // 13 reach it
            // step 1: the base
            Step(TutorialStepType.MAIN, 1,
                Act("tuto_helipuerto", 3, tap: true),
                Act("tuto_ajustes", 0, ev: -2, tap: true)),
        };
        // Actions 0, 6 and 10 of the first step map to checkpoints 0, 1 and 2.
        Tutorial.tutorialSteps[0].checkpoints = new List<TutorialCheckpoint> { Check(0, 0), Check(6, 1), Check(10, 2) };
        // Menu gives each menu step the stepID 100 + the UIState value.
        Tutorial.menuSteps = new List<TutorialMenuStep> {
            Menu(UIState.MARKET, Act("tuto_herreria", 0.5f, tap: true)),
            Menu(UIState.HELIPORT, Act("tuto_helipuerto", 0.5f, tap: true)),
            Menu(UIState.GIFTS, Act("tuto_granja", 0.5f, tap: true), Act("tuto_granja_regalo", 0, ev: 15, tap: true)),
            Menu(UIState.LABORATORY, Act("tuto_laboratorio", 0.5f, tap: true)),
        };
        // unlocked on day 5: rescues, reached from the farm
        Tutorial.unlock_steps = new List<TutorialStep> {
            Step(TutorialStepType.UNLOCK, 5,
                Act("tuto_desbloqueo", 3, tap: true),
                Act("tuto_granja", 0, ev: 14),
                Act("tuto_granja_info", 0, ev: 16)),
        };

        // This runs only after every field is set, and it passes each asset recorded by New to
        // Kit.Fill.
        foreach (ScriptableObject a in Assets) Kit.Fill(a, null, 0);
    }

    static WeaponData Weapon(int id, WeaponType type, int force, int armor, float rate, float distance, int uses, int day, int boxLevel, bool shop)
    {
        // The names are derived from the id, for example "arma_3" and "arma_3_desc". Recharge time
        // grows with box level: weapon 7, at box level 3, gets 120 + 180 = 300. Distance weapons
        // get the "gun" sound and all others get "slash".
        WeaponData w = New<WeaponData>("Weapon" + id);
        w.weaponID = id; w.keyName = "arma_" + id; w.keyDesc = "arma_" + id + "_desc";
        w.icon = new Sprite { name = "weapon" + id };
        w.weaponMesh = Mesh("weapon" + id); w.weaponType = type; w.force = force; w.armor = armor; w.attackRate = rate;
        w.attackDistance = distance; w.useAmount = uses; w.requireLevel = day; w.weaponLevel = boxLevel; w.availableInShop = shop;
        w.rechargeTime = 120 + 60 * boxLevel; w.sound = type == WeaponType.Distance ? "gun" : "slash";
        return w;
    }

    static ZombieData Zombie(ZombieType type, int day, int life, int force, float rate, int reach, float speed, float sight, int key)
    {
        // The key number builds every name, for example key 2 gives "zombie_2", "zombie_2_desc"
        // and the two addons "zombieAddon2_0" and "zombieAddon2_1".
        ZombieData z = New<ZombieData>("Zombie" + type);
        z.type = type; z.level = day; z.life = life; z.attackForce = force; z.attackSpeed = rate; z.attackDistance = reach;
        z.moveSpeed = speed; z.seeDistance = sight; z.keyName = "zombie_" + key; z.descriptionKey = "zombie_" + key + "_desc";
        z.icon = new Sprite { name = "zombie" + key };
        z.mesh = Mesh("zombie" + key); z.zombie_addons = Meshes("zombieAddon" + key + "_", 2);
        return z;
    }

    static GameLevelTypeData Mode(QuestType quest, int count, LevelType type)
    {
        // The holder itself is a plain object and is not recorded in Assets; each level inside it
        // is.
        var mode = new GameLevelTypeData { type = quest, levels = new List<GameLevelData>() };
        for (int l = 0; l < count; l++)
        {
            // other quests are looked up by their own level (0, 1...) and play like a day a little further on
            int day = quest == QuestType.COLLECT_ADN ? l : l + 3;
            GameLevelData d = New<GameLevelData>(quest + "_" + l);
            // CalculateData runs while level holds the shifted day, and level is then set back to
            // the quest's own index. For example, RESCUE_FARMER level 2 is calculated as day 5 but
            // stores level 2.
            d.level = day; d.levelType = type;
            d.CalculateData();
            d.level = l;
            d.startPosition = StartPosition.TOP;
            d.heliportPosition = HeliportPosition.END;
            d.minHeliportWidth = 4; d.maxHeliportWidth = 5; d.minHeliportHeight = 4; d.maxHeliportHeight = 4;
            d.bunkerTypesAvailable = BunkerType.Wood | BunkerType.Store;
            // Gold levels get no loose coins or coin boxes. Other levels scale with the day: day 5
            // gives 4 + 5 = 9 coins and 1 + 5/4 = 2 coin boxes.
            d.coinTotalAmount = type == LevelType.COLLECT_GOLD ? 0 : 4 + day;
            d.coinBoxAmount = type == LevelType.COLLECT_GOLD ? 0 : 1 + day / 4;
            d.lifeBoxAmount = 1;
            d.minDistanceToStartPoint = 5;
            // The first choice cycles through melee ids 1 to 4 and the second through distance ids
            // 6 to 8. For example, day 5 gives Weapons[2] and Weapons[8].
            d.weapons = new List<LevelEditorWeapon> {
                new LevelEditorWeapon { data = Weapons[1 + day % 4], useAmount = 8 },
                new LevelEditorWeapon { data = Weapons[6 + day % 3], useAmount = 5 },
            };
            // The first zombie always appears, in an amount of 2 + day/2, and counts toward the
            // quest only in NORMAL levels. On day 5 that is 4 zombies with a quest amount of 3.
            d.zombies = new List<LevelEditorZombie> {
                new LevelEditorZombie { data = Zombies[0], amount = 2 + day / 2, questAmount = type == LevelType.NORMAL ? 2 + day / 4 : 0 },
            };
            // Later zombies join once their appearance day is reached. Day 5 adds the day-3 and
            // day-5 types, each in an amount of 1 + 5/6 = 1.
            for (int z = 1; z < Zombies.Count; z++)
                if (Zombies[z].level <= day)
                    d.zombies.Add(new LevelEditorZombie { data = Zombies[z], amount = 1 + day / 6, questAmount = type == LevelType.NORMAL ? 1 : 0 });
            mode.levels.Add(d);
        }
        return mode;
    }

    static BunkerObstacleData Obstacle(string name, int id, PoolItemType pool, int space, BunkerObstaclePosition pos, ObstaclePriority p, bool gold)
    {
        BunkerObstacleData o = New<BunkerObstacleData>(name);
        // isDefault follows the pool type. Gold holders are capped at 2 per bunker and others at
        // 3. Each obstacle can take one of four right-angle rotations, chosen at random.
        o.obstacleName = name; o.obstacleID = id; o.poolType = pool; o.isDefault = pool == PoolItemType.DEFAULT_BUNKER_OBSTACLE;
        o.spaceAmount = space; o.position = pos; o.priority = p; o.containsGold = gold; o.maxAmount = gold ? 2 : 3;
        o.mesh = Mesh(name); o.meshes = Meshes(name, 2); o.angles = new List<float> { 0, 90, 180, 270 }; o.randomAngle = true;
        return o;
    }

    static BunkerData Bunker(string name, BunkerType type, IEnumerable<BunkerObstacleData> obstacles)
    {
        BunkerData b = New<BunkerData>(name);
        // A bunker gets two wall meshes, two corner meshes, three floor meshes and one detail
        // mesh, and it keeps its own copy of the obstacle sequence.
        b.bunkerType = type; b.walls = Meshes(name + "Wall", 2); b.corners = Meshes(name + "Corner", 2);
        b.floors = Meshes(name + "Floor", 3); b.details = Meshes(name + "Detail", 1); b.obstacles = obstacles.ToList();
        // roofs: index 0-2 the heliport/store floor and borders, and one per bunker height the generator can choose (4 to 9)
        b.roofs = Enumerable.Range(0, 10).Select(h => new BunkerRoof { height = h, roof = Mesh(name + "Roof" + h) }).ToList();
        return b;
    }

    static BoxData Box(PickUpType type)
    {
        BoxData b = New<BoxData>("Box" + type);
        b.type = type; b.tapa = Mesh("lid" + type);
        // Three priority entries are made for s = 0, 1 and 2. Levels 0 to 10 get amount 10·s, and
        // levels 11 to 100 get 20 + 10·s; s = 2 gives 20 and 40.
        b.dropPriorities = Enumerable.Range(0, 3).Select(s => new PriorityByLevelSize {
            priorities = new List<PriorityByMinMax> { new PriorityByMinMax { min = 0, max = 10, amount = 10 * s }, new PriorityByMinMax { min = 11, max = 100, amount = 20 + 10 * s } } }).ToList();
        return b;
    }

    static WorldSize Size(int blocks, int minW, int maxW, int fromLevel, int percent)
    {
        // The second constructor argument is blocks / minW with integer division, so Size(150, 7,
        // …) starts at 21.
        var w = new WorldSize(minW, blocks / minW) { blockAmount = blocks, minWidth = minW, maxWidth = maxW };
        w.priorityByLevel = new List<LevelSizePriority> { new LevelSizePriority { min = fromLevel, max = 100, percent = percent } };
        return w;
    }

    static SurvivorTypeData Survivor(QuestType type, string key) => new SurvivorTypeData {
        type = type, survivorMesh = Meshes(key, 6), survivorName = Enumerable.Range(1, 6).Select(i => key + " " + i).ToList(),
        descriptionKey = "desc_" + key, sprite = new Sprite { name = key } };

    /// <summary>
    /// Every step is set to scene index 1 and starts with an empty checkpoint list.
    /// </summary>
    static TutorialStep Step(TutorialStepType type, int id, params TutorialAction[] actions) => new TutorialStep {
        stepType = type, stepID = id, sceneIndex = 1, checkpoints = new List<TutorialCheckpoint>(),
        group = new TutorialActionsGroup { mActions = actions.ToList() } };

    static TutorialMenuStep Menu(UIState state, params TutorialAction[] actions) =>
        new TutorialMenuStep { type = state, step = Step(TutorialStepType.MENU, 100 + (int)state, actions) };

    static TutorialCheckpoint Check(int action, int checkpoint) => new TutorialCheckpoint { actionID = action, checkPoint = checkpoint };

    // A tutorial action: an optional message, an optional event id, finished by a tap on the message (tap) or by its event
    static TutorialAction Act(string message, float wait, A type = A.FadeAndWait, bool tap = false, bool interact = true, int ev = int.MinValue, float life = 0)
    {
        // int.MinValue marks "no event", which leaves the event disabled with id 0. A tap-finished
        // action enables fade and trigger and turns interaction off. A null message disables the
        // message and uses "event " + ev as the description, for example "event 9".
        return new TutorialAction {
            actionDescription = message ?? "event " + ev, actionType = type, waitTimeForStartAction = wait, actionLifeTime = life,
            interactionEnabledWhileThisAction = interact && !tap,
            messageData = new MessageTutorialOption { messageEnabled = message != null, descriptionKey = message ?? "", anchor = MessageAnchor.Bottom },
            fadeData = new FadeTutorialOption { fadeEnabled = tap, triggerEnabled = tap },
            eventData = new EventTutorialOption { enabled = ev != int.MinValue, eventID = ev == int.MinValue ? 0 : ev },
        };
    }
}
