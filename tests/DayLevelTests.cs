// Jobs 4 (day level) and 5 (walking), and the rules they rest on: path search and reachability in the generated
// world, bunker placement and doors, obstacle positions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A day level started from the base (LevelTest), with what the forest tests look up.
public abstract class ForestTest : LevelTest
{
    protected static CrossyController Player => CrossyController.instance;
    protected static WorldGenerator World => WorldGenerator.instance;
    protected static Block At(int x, int z) => World.grid[x, z];
    protected static DoorBehaviour DoorOf(Block d) => ((Bunker_Door_Block)d.bHelper).door;
    protected static bool Idle => Player.mState == CharacterState.None && Player.currentTarget == null;
    /// <summary>
    /// Manhattan distance: from (2, 3) to (5, 1) is 3 + 2 = 5.
    /// </summary>
    protected static int Steps(Block a, Block b) => Mathf.Abs(a.rowIndex - b.rowIndex) + Mathf.Abs(a.columnIndex - b.columnIndex);

    // day 1 without the level's zombies: the tests place their own
    protected void QuietLevel()
    {
        BootReturning(1);
        Gm.currentLvlType = QuestType.COLLECT_ADN;
        // The zombies are cleared before the level starts, so it spawns none.
        LevelManager.instance.GetLevelData().zombies.Clear();
        Play("call FinishLevelManager OnStartLevel");
    }

    // the first bunker door, the ground block in front of it and the floor block behind it
    protected static (BunkerZone zone, Block door, Block outside, Block inside) FirstDoor()
    {
        BunkerZone z = World.zones.OfType<BunkerZone>().First(b => b != World.heliportZone);
        Block d = z.doorBlocks[0];
        // A door on the minZ edge has its outside one column lower. Otherwise it is on the maxX
        // edge and its outside is one row higher. The inside is the opposite neighbour.
        return d.columnIndex == z.minZ ? (z, d, At(d.rowIndex, d.columnIndex - 1), At(d.rowIndex, d.columnIndex + 1))
                                       : (z, d, At(d.rowIndex + 1, d.columnIndex), At(d.rowIndex - 1, d.columnIndex));
    }

    protected void Walk(Block b)
    {
        Tap(b);
        Until(() => Player.currentBlock == b && Idle, 20);
    }

    protected static LinkedList<Block> Path(Block a, Block b) =>
        World.requestPathImmediate(new AStar_2D.Index(a.rowIndex, a.columnIndex), new AStar_2D.Index(b.rowIndex, b.columnIndex));
}

public class DayLevelTests : ForestTest
{
    [Fact]
    public void DayButtonBuildsTheForestOffersWeaponsAndTheHelicopterBringsThePlayer()
    {
        BootReturning(1);
        // The weapon must be in the shop, not an in-app purchase, and need level 1 or less.
        WeaponData bought = WeaponManager.instance.weapons.First(w => w.availableInShop && !w.iap && w.requireLevel <= 1);
        PlayerProperties.instance.playerData.weapons.Add(new PlayerWeapon(bought.weaponID, 0, true, false));
        Run("wait 1", "call FinishLevelManager OnStartLevel", "wait 4");

        GameLevelData level = World.currentLevel;
        Assert.Equal(WorldType.FOREST, Gm.worldType);
        Assert.Equal(GameManager.GameState.Starting, Gm.state);
        Assert.Equal((level.width, level.height), (World.grid.GetLength(0), World.grid.GetLength(1)));
        Assert.Equal(BunkerType.Heliport, World.heliportZone.data.bunkerType);
        Assert.True(World.heliportZone.InsideZone(World.trapDoorBlock, false));
        var bunkers = World.zones.OfType<BunkerZone>().Where(b => b != World.heliportZone).ToList();
        Assert.NotEmpty(bunkers);
        Assert.All(bunkers, b => Assert.True(b.doorBlocks.All(d => !DoorOf(d).isOpened) && b.roofs.Count > 0 && b.roofs.All(r => r.activeSelf)));
        Assert.Contains(World.grid.Cast<Block>(), b => b.type == BlockType.WALL);
        Block path = World.grid.Cast<Block>().First(b => b.type == BlockType.BEST_PATH);
        MeshFilter pathMesh = path.mRenderer.GetComponent<MeshFilter>();
        // Clearing the mesh first proves that SetMesh is what sets it.
        pathMesh.sharedMesh = null;
        path.SetMesh();                                                     // the block's own call reaches its path helper
        Assert.Same(World.pathHelper.GetBlockConnectionData(path).mesh, pathMesh.sharedMesh);
        // Each coin box, each level weapon and each life box has its own surprise box.
        Assert.Equal(level.coinBoxAmount + level.weapons.Count + level.lifeBoxAmount, Object.FindObjectsOfType<SurprisePickUpBehaviour>().Length);
        Assert.Equal(level.zombie_amount, ZombiesManager.instance.zombies_in_scene.Count);

        // the start window: no weapon or the bought one, centred on the last available
        StartLevelManager slm = StartLevelManager.instance;
        Assert.True(Shown(slm.window));
        // The first item, null, stands for starting with no weapon.
        Assert.Equal(new[] { null, bought }, slm.items.Select(i => i.data));
        Assert.Same(bought, slm.startWeaponSelected);
        Assert.True(slm.playButton.activeSelf);

        Run("call StartLevelManager OnStartLevel", "wait 1");
        Assert.Equal(GameManager.GameState.WaitingStart, Gm.state);
        Assert.True(slm.helicopterParent.activeSelf);
        Until(() => Gm.state == GameManager.GameState.Playing, 4);
        // The player lands one block above the start point, at offset (0, 1).
        Assert.Same(GridUtilities.GetBlockWithOperation(World.startPointBlock, new Vector2(0, 1)), Player.currentBlock);
        Assert.Same(bought, Player.selectedWeapon);
        Assert.Same(bought.weaponMesh, Player.weaponMesh.sharedMesh);     // held, with its life bar over it
        Assert.True(Player.life.slider.gameObject.activeSelf);
        Assert.Equal(bought.useAmount, PlayerProperties.instance.GetPlayerWeaponData(bought.weaponID).useAmount);
        float left = TimeManager.instance.leftTime;
        // The clock starts within 0.5 s of the level's time.
        Assert.InRange(left, level.timeAvailable - 0.5f, level.timeAvailable);
        Run("wait 3");
        // 3 s of waiting must take 3 s off the clock, give or take 0.1 s.
        Assert.InRange(TimeManager.instance.leftTime, left - 3.1f, left - 2.9f);
        // it has flown off to wait over the heliport
        BunkerZone h = World.heliportZone;
        // The x is the centre of the heliport minus half a block: with originX 10 and width 4,
        // that is 11.5. The check uses 2 decimal places.
        Assert.Equal(h.originX + h.width / 2f - 0.5f, slm.helicopterParent.transform.position.x, 2);
        Assert.Equal(h.originZ + h.height / 2f, slm.helicopterParent.transform.position.z, 2);
    }

    [Fact]
    public void TapWalksTheAStarPathStepByStepAndAClosedDoorStopsItTillOpened()
    {
        QuietLevel();
        var (zone, door, outside, inside) = FirstDoor();
        Block start = Player.currentBlock;
        // Search paths repeat their end block, so duplicates are dropped before comparing with the
        // blocks visited.
        List<Block> expected = Player.walkBehaviour.CheckPath(start, outside).Distinct().ToList();
        var seen = new List<Block> { start };
        float t0 = Time.time;
        Tap(outside);
        // The loop is capped at 900 frames of 0.034 s, about 30 s.
        for (int f = 0; f < 900 && !(Player.currentBlock == outside && Idle); f++)
        {
            Run("wait 0.034");
            if (seen[seen.Count - 1] != Player.currentBlock) seen.Add(Player.currentBlock);
        }
        Assert.Equal(expected, seen);
        float step = Player.walkBehaviour.stepDuration;
        // With 9 steps of 0.2 s, the walk must take between 1.7 and 2.2 s.
        Assert.InRange(Time.time - t0, (seen.Count - 1) * step - 0.1f, (seen.Count - 1) * step + 0.4f);
        Assert.All(zone.roofs, r => Assert.True(r.activeSelf));

        // the floor behind the closed door: the walk stops in front of it and the door is opened first
        Tap(inside);
        Run("wait 0.2");
        Assert.Same(outside, Player.currentBlock);
        Assert.Equal(CharacterState.PerformingAction, Player.mState);
        Assert.False(DoorOf(door).isOpened);
        Until(() => DoorOf(door).isOpened, 3);
        Assert.True(zone.isEnabled);
        Assert.All(zone.roofs, r => Assert.False(r.activeSelf));     // the inside shows
        Walk(inside);
        Walk(start);
        Assert.False(zone.isEnabled);
        Assert.All(zone.roofs, r => Assert.True(r.activeSelf));
    }

    [Fact]
    public void GeneratedForestsKeepPathsOpenAndPlaceBunkersDoorsAndObstaclesByTheRules()
    {
        BootReturning(1);
        // Three seed and day pairs test more than one generated layout.
        foreach (var (seed, day) in new[] { (1, 1), (2, 5), (3, 9) })
        {
            Boot(seed);
            Progress.level = day;
            Gm.currentLvlType = QuestType.COLLECT_ADN;
            LevelManager.instance.GetLevelData().zombies.Clear();
            Run("wait 1", "call FinishLevelManager OnStartLevel", "wait 3");
            List<BunkerZone> zones = World.zones.OfType<BunkerZone>().ToList();
            Block[] grid = World.grid.Cast<Block>().ToArray();
            Assert.Same(zones[0], World.heliportZone);
            Assert.True(World.heliportZone.InsideZone(World.trapDoorBlock, false));
            Assert.Equal(0, World.startPointBlock.columnIndex);
            foreach (BunkerZone a in zones)
                foreach (BunkerZone b in zones.Where(b => b != a))       // two blocks of ground at least between zones
                    Assert.True(b.minX - a.maxX > 2 || a.minX - b.maxX > 2 || b.minZ - a.maxZ > 2 || a.minZ - b.maxZ > 2);
            foreach (BunkerZone b in zones.Skip(1))
            {
                Assert.True(b.minX >= 1 && b.minZ >= 4 && b.maxX <= WorldGenerator.rowSize - 3 && b.maxZ <= WorldGenerator.columnSize - 3);
                Assert.NotEmpty(b.doorBlocks);
                // A door is on the minZ edge or the maxX edge, never on a corner.
                Assert.All(b.doorBlocks, d => Assert.True(!DoorOf(d).isOpened && d.type == BlockType.BUNKER_DOOR &&
                    (d.columnIndex == b.minZ && d.rowIndex > b.minX && d.rowIndex < b.maxX || d.rowIndex == b.maxX && d.columnIndex > b.minZ && d.columnIndex < b.maxZ)));
            }
            // vegetation never next to a door nor on the start; with doors and boxes opened (as the player's search
            // sees them) every door and pickup is reachable from the start
            Assert.DoesNotContain(grid, w => w.type == BlockType.WALL && (w == World.startPointBlock || zones.Any(z => z.NearDoor(w.rowIndex, w.columnIndex))));
            var opened = new List<DoorBehaviour>();
            var boxes = new List<ActionBehaviourBase>();
            // This opens doors and boxes as the player's search sees them. AfterCreateNewPathTo
            // below undoes it with the same lists, so the two calls must stay paired.
            Player.walkBehaviour.BeforeCreateNewPathTo(World.startPointBlock, World.startPointBlock, ref opened, ref boxes);
            Assert.All(zones.SelectMany(z => z.doorBlocks), d => Assert.True(World.UpdateByReachability(d)));
            Assert.All(Object.FindObjectsOfType<SurprisePickUpBehaviour>(), p => Assert.True(World.UpdateByReachability(p.block)));
            // bunker furniture: on floor away from the doors, where its data allows, still reachable from a door
            foreach (BunkerZone b in zones.Skip(1))
                for (int i = 0; i < b.obstacle_instances.Count; i++)
                {
                    GameObject o = b.obstacle_instances[i];
                    List<Block> blocks = grid.Where(x => x.type == BlockType.BUNKER_FLOOR && ((Bunker_Floor_Block)x.bHelper).currentObstacle == o).ToList();
                    Assert.Equal(b.obstacles[i].spaceAmount, blocks.Count);
                    // The position is a set of flags, and at least one block must match the
                    // allowed ones.
                    Assert.Contains(blocks, x => (b.obstacles[i].position & b.GetPositionOfBlock(x)) != 0);
                    Assert.All(blocks, x => Assert.True(b.InsideZone(x, false) && !b.NearDoor(x.rowIndex, x.columnIndex) && !x.IsWalkable && b.isPathToPosition(x)));
                }
            Player.walkBehaviour.AfterCreateNewPathTo(World.startPointBlock, World.startPointBlock, ref opened, ref boxes);
        }
    }

    [Fact]
    public void AStarPathsAndAClosedDoorBlockingSearchesUntilItIsOpened()
    {
        QuietLevel();
        var (zone, door, outside, inside) = FirstDoor();
        // the shape callers read: the start, each step to a 4-neighbour, the end once more; a block to itself twice
        List<Block> path = Path(Player.currentBlock, outside).ToList();
        Assert.Same(Player.currentBlock, path[0]);
        Assert.Same(outside, path[path.Count - 1]);
        // The end block is repeated.
        Assert.Same(outside, path[path.Count - 2]);
        for (int k = 1; k < path.Count - 1; k++) Assert.Equal(1, Steps(path[k - 1], path[k]));
        Assert.Equal(new[] { outside, outside }, Path(outside, outside));
        Assert.Null(Path(outside, World.grid.Cast<Block>().First(b => b.type == BlockType.WALL)));
        // A block with someone on it gives no path.
        Assert.Null(Path(outside, Player.currentBlock));                  // a block with someone on it

        // closed: no way in for a plain search (zombies) nor for reachability; the player's search goes through the
        // door and the boxes, and leaves them closed
        Assert.Null(Path(outside, inside));
        Assert.False(World.UpdateByReachability(inside));
        Assert.Contains(door, Player.walkBehaviour.CheckPath(outside, inside));
        Assert.False(DoorOf(door).isOpened);
        Assert.NotEmpty(World.actionBlocks);
        Assert.All(World.actionBlocks, a => Assert.False(a.block.isWalkable));
        Block free = World.actionBlocks[0].block;                         // one already walkable stays so
        // An action block made walkable must stay walkable after the search. It is reset
        // afterwards so later searches are not changed.
        free.isWalkable = true;
        Player.walkBehaviour.CheckPath(outside, inside);
        Assert.True(free.isWalkable);
        free.isWalkable = false;

        DoorOf(door).OnStartAction();
        Run("wait " + (DoorOf(door).openTime + 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.True(DoorOf(door).isOpened && zone.isOpened);
        // The path now goes through the door block, with the end repeated.
        Assert.Equal(new[] { outside, door, inside, inside }, Path(outside, inside));
        Assert.True(World.UpdateByReachability(inside));
    }
}
