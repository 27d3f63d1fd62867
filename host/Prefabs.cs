// The game's prefabs, with the components and parts the code looks up on their copies; art (meshes, sprites,
// clips) is blank, animation clips have names and lengths.
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Holds every prefab asset and the meshes and Spine effects they share. All of these fields stay
/// null until Build runs, and Build has to run once, before the game asks for any prefab.
/// </summary>
public static class Prefabs
{
    public static GameObject Block, Border, Corner, Tree, Roof, Wall, Obstacle, Detail, Cartel, Door, Box, Adn, Gold, TrapDoor,
        WeaponPickup, UseAmountUI, Survivor, Heart, AreaCanvas, ZombieHud, TargetHud, SurvivorHud, GoldHud, FloatText, LoadingBar,
        AttackEffect, LifeUI, GoldUI, AdnUI, SurvivorUI, WeaponUI, StartWeaponItem, ZombieQuestItem, GoldItem, SurvivorQuestItem,
        MarketItem, LabItem, ExitArrow, QuestPiece, HeartSprite;
    public static Dictionary<PoolItemType, GameObject> Pool;
    public static SkeletonDataAsset Effects;
    public static Mesh ActionPeana, NormalPeana;

    /// <summary>
    /// The order matters here. The peana meshes and Effects are set first because Character and
    /// Skeleton read them. Hand-set fields come next. Kit.FillTree runs last so it only fills what
    /// is still empty. It never fills fields whose name contains "prefab", so those are all set by
    /// hand.
    /// </summary>
    public static void Build()
    {
        ActionPeana = GameData.Mesh("actionPeana");
        NormalPeana = GameData.Mesh("normalPeana");
        Effects = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        // These four clip names are the only effect animations, and the weapon and zombie data
        // below are pointed at them. Any other name would not be found in Effects.
        foreach (var (n, d) in new[] { ("nuevo_elemento", 1.5f), ("slash", 0.4f), ("shot", 0.3f), ("bite", 0.4f) })
            Effects.GetSkeletonData(false).Animations.Add(new Spine.Animation(n, d));
        foreach (WeaponData w in GameData.Weapons) w.attackAnimationEffect = w.weaponType == WeaponType.Distance ? "shot" : "slash";
        foreach (ZombieData z in GameData.Zombies) z.effectAnimationName = "bite";

        // the grid block: its helper is added by Block.SetType, its tap arrives through the EventTrigger
        Block = Kit.Prefab("Block", typeof(MeshFilter), typeof(MeshRenderer), typeof(Block), typeof(EventTrigger), typeof(PoolData));
        // The square is a hidden child of the block, found through the block's square field rather
        // than by child index.
        GameObject square = Kit.Go("square", Block.transform);
        square.AddComponent<SpriteRenderer>();
        square.SetActive(false);
        Block.GetComponent<Block>().square = square;

        // Without a parent, Model makes a prefab root named after its mesh, so each of these is a
        // bare mesh asset.
        Border = Model("Border"); Corner = Model("Corner"); Tree = Model("DecorationTree"); Roof = Model("Roof");
        Wall = Model("BunkerWall"); Obstacle = Model("Obstacle"); Detail = Model("Detail"); Cartel = Model("Cartel");
        // The three furniture pieces that hold gold are built inside the initializer. Block is
        // shared with the Block field, so it appears twice in the final fill list.
        Pool = new Dictionary<PoolItemType, GameObject> {
            { PoolItemType.GRASS_CUBE, Block }, { PoolItemType.BORDER_SCENE, Border }, { PoolItemType.CORNER_SCENE, Corner },
            { PoolItemType.DECORATION_TREE, Tree }, { PoolItemType.ROOF, Roof }, { PoolItemType.BUNKER_WALL, Wall },
            { PoolItemType.DEFAULT_BUNKER_OBSTACLE, Obstacle },
            { PoolItemType.WARDROBE, Furniture<WardrobeBehaviour>("Wardrobe", "leftDoor", "rightDoor") },
            { PoolItemType.FRIDGE, Furniture<FridgeBehaviour>("Fridge", "topDoor", "bottomDoor") },
            { PoolItemType.CHEST, Furniture<ChestBehaviour>("Chest", "top") },
            { PoolItemType.BOX, Furniture<BoxBehaviour>("FurnitureBox", "door") },
            { PoolItemType.CASH_REGISTER, Furniture<CashMarketBehaviour>("CashRegister", "open") },
            { PoolItemType.BREAKABLE, Furniture<BreakFurnitureBehaviour>("Breakable", "notBrokenObject", "brokenObject") },
        };
        // Breakable furniture starts with only its unbroken part showing.
        Pool[PoolItemType.BREAKABLE].GetComponent<BreakFurnitureBehaviour>().brokenObject.gameObject.SetActive(false);
        // Every poolType used by the furniture data must be a key above, or the lookup throws.
        foreach (BunkerObstacleData o in GameData.Furniture) o.prefab = Pool[o.poolType];

        Door = Action<DoorBehaviour>("Door", 1f);
        // Every bunker and the heliport share the same door prefab.
        foreach (BunkerData b in GameData.World.bunkers.Append(GameData.Heliport)) b.doorPrefab = Door;
        TrapDoor = Action<TrapDoorBehaviour>("TrapDoor", 0.5f);
        Adn = Action<ADNPickUpBehaviour>("ADN", 0.3f);
        Gold = Action<GoldPickUpBehaviour>("GoldPile", 0.3f);

        // the box: child 0 plays its opening animation, boxTop takes the lid of its BoxData
        Box = Action<SurprisePickUpBehaviour>("Box", 1f);
        // Child 0 is the BoxMesh model that Action adds. The lid is a child of it, so it moves
        // with the opening animation.
        var box = Box.GetComponent<SurprisePickUpBehaviour>();
        Anim(Box.transform.GetChild(0).gameObject, ("open", 0.5f));
        box.boxTop = Model("lid", Box.transform.GetChild(0)).GetComponent<MeshFilter>();
        foreach (BoxData b in GameData.Boxes) b.prefab = Box;

        WeaponPickup = Action<WeaponPickUpBehaviour>("WeaponPickup", 0.5f);
        // Action's mesh model is always child 0, so this is the pickup's own mesh.
        WeaponPickup.GetComponent<WeaponPickUpBehaviour>().mesh = WeaponPickup.transform.GetChild(0).GetComponent<MeshFilter>();
        UseAmountUI = Kit.Prefab("UseAmount", typeof(WeaponPickUpUIText));
        UseAmountUI.GetComponent<WeaponPickUpUIText>().useAmountTxt = Kit.Add<TextMeshPro>("amount", UseAmountUI.transform);

        // Only distance weapons get a bullet. The weapon ID in the name keeps each bullet prefab
        // distinct.
        foreach (WeaponData w in GameData.Weapons.Where(w => w.weaponType == WeaponType.Distance))
            w.bulletPrefab = Bullet<BulletBehaviour>("Bullet" + w.weaponID, w);

        // Each ZombieData gets its own prefab, built and wired by Zombie.
        foreach (ZombieData z in GameData.Zombies) z.prefab = Zombie(z);

        Survivor = Character<SurvivorBehaviour>("Survivor", CharacterType.Survivor);
        var sb = Survivor.GetComponent<SurvivorBehaviour>();
        // Child 0 is the graphics model made by Character. The same renderer serves both
        // survivorGraphics and mRenderer.
        sb.survivorGraphics = Survivor.transform.GetChild(0).GetComponent<MeshRenderer>();
        sb.mRenderer = sb.survivorGraphics;
        var rescue = Survivor.AddComponent<RescueCharacterTutorialBehaviour>();
        rescue.openTime = 1f;

        // UI prefabs
        Heart = UI("LifeWidget", typeof(LifeWidgetBehaviour));
        var life = Heart.GetComponent<LifeWidgetBehaviour>();
        life.slider = Kit.Add<Slider>("slider", Heart.transform);
        life.attackSlider = Kit.Add<Slider>("attackSlider", Heart.transform);
        // The life text is parented to the slider, not to the widget root.
        life.text = Kit.Add<Text>("lifeText", life.slider);

        AreaCanvas = Kit.Prefab("AreaCanvas", typeof(Canvas));
        // Both circles get a RectTransform even though AreaCanvas is not built through UI.
        Kit.Add<UICircle>("border", AreaCanvas.transform, true);
        Kit.Add<UICircle>("circle", AreaCanvas.transform, true);

        ZombieHud = Hud("ZombieHUD"); TargetHud = Hud("TargetHUD"); SurvivorHud = Hud("SurvivorHUD"); GoldHud = Hud("GoldHUD");
        ExitArrow = Hud("ExitArrow"); QuestPiece = UI("QuestPiece", typeof(Image)); HeartSprite = UI("HeartSprite", typeof(Image));
        FloatText = UI("FloatingText", typeof(Text));
        LoadingBar = UI("LoadingBar", typeof(Slider));
        AttackEffect = UI("AttackEffect", typeof(AttackEffectBehaviour));
        // The attack effect plays clips from the shared Effects skeleton.
        AttackEffect.GetComponent<AttackEffectBehaviour>().skeleton = Skeleton(AttackEffect.transform);

        LifeUI = PickupUI("LifePickupUI"); GoldUI = PickupUI("GoldPickupUI"); AdnUI = PickupUI("ADNPickupUI");
        SurvivorUI = PickupUI("SurvivorPickupUI"); WeaponUI = PickupUI("WeaponPickupUI");

        StartWeaponItem = UI("StartWeaponItem", typeof(StartWeaponUIItem));
        ZombieQuestItem = UI("ZombieQuestItem", typeof(ZombieQuestUIItem));
        GoldItem = UI("StartGoldItem", typeof(StartGoldUIItem));
        SurvivorQuestItem = UI("SurvivorQuestItem", typeof(SurvivorQuestUIItem));
        MarketItem = UI("WeaponItem", typeof(WeaponUIItem));
        LabItem = UI("ZombieItem", typeof(ZombieUIItem));
        // the items' texts sit inside the panels and buttons that the items switch on and off (hidden until then)
        var wi = MarketItem.GetComponent<WeaponUIItem>();
        // Each line creates a panel or button under the item and stores it in its field. It then
        // puts the text inside it, so the text shows only while the item activates that panel.
        wi.requireLevelTxt = Kit.Add<Text>("requireLevelTxt", wi.not_available_info = Kit.Go("notAvailableInfo", wi));
        wi.leftTimeTxt = Kit.Add<Text>("leftTimeTxt", wi.available_in_time_info = Kit.Go("availableInTimeInfo", wi));
        wi.repairPriceLabel = Kit.Add<Text>("repairPriceLabel", wi.repairButton = Kit.Go("repairButton", wi));
        wi.iapPriceLabel = Kit.Add<Text>("iapPriceLabel", wi.iapButton = Kit.Go("iapButton", wi));
        var zi = LabItem.GetComponent<ZombieUIItem>();
        zi.requireLevelTxt = Kit.Add<Text>("requireLevelTxt", zi.not_available_info = Kit.Go("notAvailableInfo", zi));
        // All five containers start hidden. The items switch them on themselves.
        foreach (GameObject g in new[] { wi.not_available_info, wi.available_in_time_info, wi.repairButton, wi.iapButton, zi.not_available_info }) g.SetActive(false);

        // Distinct drops the second copy of Block, which also comes through Pool.Values, so its
        // tree is filled once.
        foreach (GameObject p in new[] { Block, Box, WeaponPickup, UseAmountUI, Survivor, Heart, AttackEffect, StartWeaponItem, ZombieQuestItem,
            GoldItem, SurvivorQuestItem, MarketItem, LabItem, LifeUI, GoldUI, AdnUI, SurvivorUI, WeaponUI }.Concat(Pool.Values).Distinct())
            Kit.FillTree(p);
        // Only distance weapons have a bullet prefab, so the others are skipped.
        foreach (var w in GameData.Weapons) if (w.bulletPrefab != null) Kit.FillTree(w.bulletPrefab);
        foreach (var z in GameData.Zombies) Kit.FillTree(z.prefab);
        foreach (var p in new[] { Door, TrapDoor, Adn, Gold }) Kit.FillTree(p);
    }

    /// <summary>
    /// With a parent, the model is a child part of that prefab; without one, it is a new prefab.
    /// Each call creates its own Standard material.
    /// </summary>
    public static GameObject Model(string name, Component parent = null)
    {
        GameObject g = parent == null ? Kit.Prefab(name) : Kit.Go(name, parent);
        g.AddComponent<MeshFilter>().sharedMesh = GameData.Mesh(name);
        g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        return g;
    }

    /// <summary>
    /// Get reuses an Animation already on the object, so calling this again adds clips to the same
    /// component. Each clip is keyed by its own name.
    /// </summary>
    public static Animation Anim(GameObject g, params (string name, float length)[] clips)
    {
        Animation a = g.Get<Animation>();
        foreach (var (n, l) in clips) a.AddClip(new AnimationClip { name = n, length = l }, n);
        return a;
    }

    public static SkeletonGraphic Skeleton(Transform parent)
    {
        SkeletonGraphic s = Kit.Add<SkeletonGraphic>("skeleton", parent, true);
        s.skeletonDataAsset = Effects;
        return s;
    }

    /// <summary>
    /// RectTransform is added before the other components. Kit.Go then gives every child added
    /// under this root a RectTransform as well.
    /// </summary>
    static GameObject UI(string name, params Type[] components) => Kit.Prefab(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());

    static GameObject Hud(string name)
    {
        GameObject h = UI(name, typeof(Image));
        // Get adds an Image to the button child only if the Button did not already bring one.
        Kit.Add<Button>("button", h.transform).Get<Image>();
        return h;
    }

    static GameObject PickupUI(string name)
    {
        GameObject p = UI(name, typeof(PickUp_UI_Behaviour));
        var b = p.GetComponent<PickUp_UI_Behaviour>();
        b.icon = Kit.Go("icon", p.transform);
        b.icon.AddComponent<Image>();
        b.amountTxt = Kit.Add<Text>("amount", p.transform);
        return p;
    }

    // an action item: the behaviour on the root, its mesh as child 0
    static GameObject Action<T>(string name, float openTime) where T : ActionBehaviourBase
    {
        // The mesh model is the first child added, which is what callers relying on GetChild(0)
        // expect. For example, Box and WeaponPickup look up BoxMesh and WeaponPickupMesh at index
        // 0.
        GameObject g = Kit.Prefab(name, typeof(T));
        Model(name + "Mesh", g.transform);
        T a = g.GetComponent<T>();
        a.openTime = openTime;
        a.minColor = Color.white;
        a.maxColor = Color.yellow;
        return g;
    }

    // furniture that can hold gold: its moving parts are children with meshes
    static GameObject Furniture<T>(string name, params string[] parts) where T : FurnitureBehaviour
    {
        // The body model becomes child 0, and each named part becomes a further child. Each part
        // name must be a public field on T that accepts a Transform, because GetField finds only
        // public fields.
        GameObject g = Kit.Prefab(name, typeof(GoldContainer), typeof(GoldContainerObstacleBehaviour), typeof(T));
        Model(name + "Body", g.transform);
        T f = g.GetComponent<T>();
        foreach (string p in parts) typeof(T).GetField(p).SetValue(f, Model(p, g.transform).transform);
        return g;
    }

    /// <summary>
    /// The weapon is null for zombie shots. The linear movement and speed of 12 are set only when
    /// the component is a BulletBehaviour.
    /// </summary>
    static GameObject Bullet<T>(string name, WeaponData weapon) where T : WeaponBehaviour
    {
        GameObject g = Kit.Prefab(name, typeof(T));
        Model(name + "Mesh", g.transform);
        T b = g.GetComponent<T>();
        b.weapon = weapon;
        if (b is BulletBehaviour bb) { bb.type = MovementType.Linear; bb.speed = 12f; }
        return g;
    }

    // a walking character: child 0 its graphics (with run/idle clips), a base plate, the range area
    static GameObject Character<T>(string name, CharacterType type) where T : CharacterBehaviour
    {
        // The graphics model is created first, so it is child 0. Survivor and Zombie rely on that
        // index, and the base plate comes after it.
        GameObject g = Kit.Prefab(name, typeof(WalkBehaviour), typeof(T));
        GameObject graphics = Model(name + "Graphics", g.transform);
        Anim(graphics, ("idle", 1f), ("run", 0.5f));
        T c = g.GetComponent<T>();
        c.characterType = type;
        c.baseMeshFilter = Model("base", g.transform).GetComponent<MeshFilter>();
        c.actionPeana = ActionPeana;
        c.normalPeana = NormalPeana;
        var walk = g.GetComponent<WalkBehaviour>();
        walk.jumpForce = 0.5f;
        walk.lookForwardDuration = 0.1f;
        return g;
    }

    static GameObject Zombie(ZombieData data)
    {
        // The prefab name is "Zombie" followed by the zombie type.
        GameObject g = Character<ZombieBehaviour>("Zombie" + data.type, CharacterType.Enemy);
        var z = g.GetComponent<ZombieBehaviour>();
        z.zombieData = data;
        z.zombie_graphics = g.transform.GetChild(0);
        z.mRenderer = z.zombie_graphics.GetComponent<MeshRenderer>();
        // This needs at least one weapon in GameData.Weapons, since index 0 is read directly.
        z.minWeapon = z.selectedWeapon = GameData.Weapons[0];
        Kit.Go("area", g.transform).AddComponent<AreaBehaviour>();
        z.isTargetMarket = Kit.Go("targetMark", g.transform);
        z.isTargetMarket.SetActive(false);
        // This field is a hidden child of the zombie, not an asset. Its name contains "prefab", so
        // Kit would leave it null if it were not set here.
        z.attackEffect_prefab = Kit.Go("attackEffect", g.transform);
        z.attackEffect_prefab.SetActive(false);
        // Only attack distances above 1 get a projectile. At a distance of exactly 1,
        // bullet_prefab stays null, because Kit skips any field with "prefab" in its name.
        if (data.attackDistance > 1)
        {
            // The MJ type throws a pumpkin; every other ranged type gets a plain bullet named
            // after its type.
            GameObject shot = data.type == ZombieType.MJ ? Bullet<PumpkinBehaviour>("Pumpkin", null) : Bullet<BulletBehaviour>("ZombieBullet" + data.type, null);
            z.bullet_prefab = shot;
            // Zombie shots are not referenced from any weapon, so the fill loops at the end of
            // Build would never reach them. They are filled here instead.
            Kit.FillTree(shot);
        }
        // The MJ behaviour is added after the character setup. Its blanks are filled later, when
        // Build fills each zombie prefab.
        if (data.type == ZombieType.MJ) g.AddComponent<MJ_ZombieBehaviour>();
        return g;
    }
}
