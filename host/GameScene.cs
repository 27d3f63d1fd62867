// Scene 1, "Game": the world generator, camera, UI with its panels and windows, the base's menus, the pools and the
// player. GameManager (kept from Boot) builds the tutorial level, the base or a day level in it when it has loaded.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds the game scene in four steps (player, camera, world, UI) and then calls Kit.Wake. The
/// static fields carry objects between these steps. Camera stores the light in sun for the settings
/// window, and World stores the helicopter for the level start window. UI sets canvas before it
/// builds any widget and sets bar before any menu button is placed on it. The scene also reads
/// GameData and TutorialController.instance, so the boot scene and its data must already exist.
/// </summary>
public static class GameScene
{
    static Transform canvas, bar;
    static GameObject helicopter;
    static Light sun;

    public static void Build()
    {
        var player = Player();
        Camera(player);
        World();
        UI(player);
        Kit.Wake();
    }

    static CrossyController Player()
    {
        GameObject go = Kit.Go("Player");
        // The player's Rigidbody is kinematic, so physics does not move it.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<WalkBehaviour>();
        // WalkBehaviour is added first and is fetched again further down, because the result of
        // its AddComponent call is not kept.
        var p = go.AddComponent<CrossyController>();
        p.characterType = CharacterType.Player;
        GameObject graphics = Prefabs.Model("PlayerGraphics", go.transform);
        // The player graphics get an idle clip of length 1 and a run clip of length 0.5.
        Prefabs.Anim(graphics, ("idle", 1f), ("run", 0.5f));
        p.player_graphics = graphics.transform;
        p.mRenderer = graphics.GetComponent<MeshRenderer>();
        p.weaponMesh = Prefabs.Model("weapon", graphics.transform).GetComponent<MeshFilter>();
        p.gunAnimation = Prefabs.Anim(Kit.Go("gun", graphics.transform), ("shot", 0.2f));
        p.baseMeshFilter = Prefabs.Model("base", go.transform).GetComponent<MeshFilter>();
        p.actionPeana = Prefabs.ActionPeana;
        p.normalPeana = Prefabs.NormalPeana;
        // The player starts with the fists, GameData.Weapons[0], as both its minimum weapon and
        // its selected weapon.
        p.minWeapon = p.selectedWeapon = GameData.Weapons[0];
        var area = Kit.Add<AreaBehaviour>("area", go.transform);
        area.character = p;
        // The area canvas is an instance of the prefab. Its "border" and "circle" children must
        // exist, since Transform.Find returns null for a missing child and the GetComponent call
        // that follows would throw.
        area.areaCanvas = UnityEngine.Object.Instantiate(Prefabs.AreaCanvas, area.transform).GetComponent<Canvas>();
        area.border = area.areaCanvas.transform.Find("border").GetComponent<UICircle>();
        area.circle = area.areaCanvas.transform.Find("circle").GetComponent<UICircle>();
        area.areaCanvas.gameObject.SetActive(false);
        p.mAreaRenderer = area;
        var walk = go.GetComponent<WalkBehaviour>();
        // The walk timings are set after every other part of the player is built.
        walk.jumpForce = 0.5f;
        walk.lookForwardDuration = 0.1f;
        walk.stepDuration = 0.4f;
        return p;
    }

    static void Camera(CrossyController player)
    {
        var cam = Kit.Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 15;
        // The camera starts at (4, 15, 6.4), tilted 50° down, with an orthographic size of 15.
        cam.transform.position = new Vector3(4, 15, 6.4f);
        cam.transform.eulerAngles = new Vector3(50, 0, 0);
        var cb = cam.gameObject.AddComponent<CameraBehaviour>();
        cb.target = player.transform;
        // The follow offset's z of -12.6 is the same shift MenuManager's window camera positions
        // use below.
        cb.offset = new Vector3(0, 15, -12.6f);
        cb.smooth = 4;
        cb.endSize = 8;
        cb.minZ = -14;
        cb.moveAmount = 1;
        cb.dampingFactor = 2;
        cb.swipeMaxSpeed = 0.5f;
        // Velocity falls from 1 at distance 0 to 0.3 at distance 10.
        cb.velocityByDistanceToCenter = new AnimationCurve(new Keyframe(0, 1), new Keyframe(10, 0.3f));
        // The light is kept in sun so that the settings window built in UI can use it.
        sun = Kit.Add<Light>("Directional Light");
    }

    static void World()
    {
        var wg = Kit.Add<WorldGenerator>("WorldGenerator");
        wg.currentWorldData = GameData.World;
        wg.heliportData = GameData.Heliport;
        wg.boxes = GameData.Boxes;
        wg.pathHelper = GameData.PathHelper;
        wg.worldSizes = GameData.WorldSizes;
        wg.menuWorldSize = GameData.MenuSize;
        wg.decoration_trees_meshes = GameData.Meshes("tree", 3);
        wg.gridParent = Kit.Go("Grid", wg).transform;
        wg.homeObject = Prefabs.Model("Home", wg.transform);
        wg.heliport_base = Prefabs.Model("HeliportBase", wg.transform);
        // The trap door prefab is used both as the finish object and as the trap door.
        wg.border = Prefabs.Border; wg.border_corner = Prefabs.Corner; wg.blockprefab = Prefabs.Block; wg.finish_object = Prefabs.TrapDoor;
        wg.cartel_prefab = Prefabs.Cartel; wg.bunker_wall_prefab = Prefabs.Wall; wg.bunkerObstaclePrefab = Prefabs.Obstacle; wg.bunkerRoof_prefab = Prefabs.Roof;
        wg.box_pickup = Prefabs.Box; wg.adn_pickup_prefab = Prefabs.Adn; wg.gold_pickup_prefab = Prefabs.Gold; wg.trapDoor_prefab = Prefabs.TrapDoor;
        // Both materials are made from shaders looked up by name.
        wg.normalMaterial = new Material(Shader.Find("Standard"));
        wg.unreachableMaterial = new Material(Shader.Find("Unreachable"));

        var pool = Kit.Add<KeplerPool>("KeplerPool");
        // One pool entry is made for each key–prefab pair in Prefabs.Pool.
        pool.prefabs = Prefabs.Pool.Select(kv => new KeplerPool.PoolPrefab { type = kv.Key, prefab = kv.Value }).ToList();
        Kit.Add<Maze>("Maze");
        Kit.Add<InputManager>("InputManager");
        Kit.Add<TimeManager>("TimeManager");
        Kit.Add<DiceController>("DiceController");
        // The helicopter is stored for StartLevel, which runs later inside UI and would otherwise
        // get a null parent.
        helicopter = Kit.Go("Helicopter", wg);
    }

    static void UI(CrossyController player)
    {
        // The cast to Component chooses the Kit.Add overload whose parent is a Component, and null
        // leaves the canvas without a parent.
        var ui = Kit.Add<UIController>("Canvas", (Component)null, true);
        canvas = ui.transform;
        ui.canvas = ui.Get<Canvas>();
        // The UI camera sits at x = -1000, away from the game world and from the tutorial camera
        // at x = 1000.
        ui.uiCamera = Kit.Add<Camera>("UICamera", canvas);
        ui.uiCamera.orthographic = true;
        ui.uiCamera.transform.position = new Vector3(-1000, 0, -10);
        // Each panel name must be a public field of UIController, or SetValue throws on the null
        // FieldInfo.
        foreach (string panel in new[] { "widgetsPanel", "mainPanel", "overallPanel", "overUIPanel", "playingBannersPanel", "questLayout" })
            typeof(UIController).GetField(panel).SetValue(ui, Kit.Go(panel, canvas).transform);
        // The chained assignment gives five text fields the same floating-text prefab.
        ui.heartPrefab = Prefabs.Heart; ui.winCoinsTxtPrefab = ui.removeStepTxtPrefab = ui.armorTxt_prefab = ui.weaponChangeTxt_prefab = ui.brokenWeaponTxtPrefab = Prefabs.FloatText;
        ui.heartSpritePrefab = Prefabs.HeartSprite; ui.loadingBarPrefab = Prefabs.LoadingBar; ui.exit_arrow_prefab = Prefabs.ExitArrow;
        ui.area_canvas_prefab = Prefabs.AreaCanvas; ui.zombie_hud_prefab = Prefabs.ZombieHud; ui.target_hud_prefab = Prefabs.TargetHud;
        ui.survivor_hud_prefab = Prefabs.SurvivorHud; ui.gold_hud_prefab = Prefabs.GoldHud; ui.leftWeaponUseAmount_ui_prefab = Prefabs.UseAmountUI;
        ui.quest_piece_prefab = Prefabs.QuestPiece; ui.attackEffect_prefab = Prefabs.AttackEffect;
        ui.lifePickup_ui_prefab = Prefabs.LifeUI; ui.goldPickup_ui_prefab = Prefabs.GoldUI; ui.adn_ui_prefab = Prefabs.AdnUI;
        ui.survivor_ui_prefab = Prefabs.SurvivorUI; ui.weaponPickup_ui_prefab = Prefabs.WeaponUI;
        ui.damageColor = Color.red;
        // The confetti skeleton is created under the canvas and starts hidden.
        ui.confetiGeneral = Prefabs.Skeleton(canvas);
        ui.confetiGeneral.gameObject.SetActive(false);

        // the widgets that slide in and out by game state (indices as UIWidgets names them)
        ui.ui_widgets = new List<WidgetUI> {
            Widget("timeWidget", GameManager.GameState.Playing, false),
            Widget("lifeWidget", GameManager.GameState.Playing, false),
            Widget("moneyWidget", GameManager.GameState.Menu | GameManager.GameState.Completed, true),
            Widget("diamondWidget", GameManager.GameState.Menu, true),
            Widget("weaponWidget", GameManager.GameState.Playing, true),
            Widget("questWidget", GameManager.GameState.Playing, false),
            Widget("settingsWidget", GameManager.GameState.Menu | GameManager.GameState.Playing, true),
            Widget("inferiorBar", GameManager.GameState.Menu, false),
        };
        // The bottom bar comes from widget 7. Its "buttons" child, stored in bar, is where Menu
        // places the base buttons.
        ui.inferiorBar = ui.ui_widgets[7].ui;
        bar = Kit.Go("buttons", ui.inferiorBar).transform;
        bar.SetAsFirstSibling();                                // the bar's buttons are its first child (TutorialController event 14)
        bar.gameObject.AddComponent<HorizontalLayoutGroup>();
        // w(i) gives the transform of widget i; for example, w(4) is the weapon widget.
        Transform w(int i) => ui.ui_widgets[i].ui.transform;
        ui.currentSecondsAmountTxt = Kit.Add<Text>("seconds", w(0));
        ui.lifeIconRef = Kit.Go("lifeIcon", w(1)).transform;
        ui.currencyAmountTxt = Kit.Add<Text>("currency", w(2));
        ui.currencyAmountTxt.text = "0";
        ui.questIcon = Kit.Add<Image>("questIcon", w(5));
        ui.questIconRef = ui.questIcon.transform;
        ui.currentQuestInfoTxt = Kit.Add<Text>("questInfo", w(5));
        ui.weaponIcon = Kit.Add<Image>("weaponIcon", w(4));
        ui.bulletsCurrentAmountTxt = Kit.Add<Text>("bullets", w(4));
        ui.ui_useAmountPlayerTxt = Kit.Add<Text>("uses", w(4));
        ui.infinitoIcon = Kit.Add<Image>("infinite", w(4));
        ui.currentDayTxt = Kit.Add<Text>("day", bar);
        // The player's life display is a heart instance placed inside the life widget.
        player.life = UnityEngine.Object.Instantiate(Prefabs.Heart, w(1)).GetComponent<LifeWidgetBehaviour>();

        // The level start window passes false, so its button hangs under its own transform and not
        // on the bottom bar.
        var slm = Menu<StartLevelManager>("StartLevelManager", UIState.HELIPORT, false);
        StartLevel(slm);
        var stats = Menu<PlayerStatsManager>("PlayerStatsManager", UIState.HELIPORT, true);
        // Each stat option is an image inside the stats window, which Popup has already created.
        stats.statOptions = new List<MenuPlayerStatType> {
            new MenuPlayerStatType { type = PlayerStat.LIFE, selectedKeyName = "Life", statOption = Kit.Add<Image>("lifeOption", stats.window) },
            new MenuPlayerStatType { type = PlayerStat.SPEED, selectedKeyName = "Speed", statOption = Kit.Add<Image>("speedOption", stats.window) } };
        var market = Menu<MarketManager>("MarketManager", UIState.MARKET, true);
        market.weapon_ui_prefab = Prefabs.MarketItem;
        market.unlockedWeaponColorBackground = Color.white;
        market.lockedWeaponColorBackground = new Color(0.5f, 0.5f, 0.5f);
        var gifts = Menu<GiftManager>("GiftManager", UIState.GIFTS, true);
        gifts.multiplyFactorByFarmers = new[] { 1f, 1.25f, 1.5f, 1.75f, 2f, 2.5f };
        gifts.farmItems = new List<FarmItemData> { new FarmItemData { keyName = "chicken", goldPerHour = 10 }, new FarmItemData { keyName = "orchard", goldPerHour = 5 } };
        var lab = Menu<LaboratoryManager>("LaboratoryManager", UIState.LABORATORY, true);
        lab.zombie_ui_prefab = Prefabs.LabItem;

        var menu = Kit.Add<MenuManager>("MenuManager");
        menu.window_index = 1;
        menu.helicopterPosition = Kit.Go("helicopterPosition", menu).transform;
        menu.helicopterPosition.position = new Vector3(2, 1.5f, 16);
        // Each base window is paired with a camera z. The camera position uses z - 12.6, the same
        // as the follow offset: the market at 7 gives -5.6 and the laboratory at 50 gives 37.4.
        var windows = new (BaseWindow w, float z)[] { (market, 7), (stats, 19), (gifts, 31), (lab, 50) };
        menu.menu_windows = windows.Select(x => new MenuWindow { mWindow = x.w, camPosition = new Vector3(4, 15, x.z - 12.6f) }).ToList();
        // Each of the three buildings gets three models and three icons, named from the state, for
        // example "MARKETBuilding1" and "MARKETIcon1".
        menu.graphicsByLevel = new[] { UIState.MARKET, UIState.GIFTS, UIState.LABORATORY }.Select(s => new MenuGraphicsByLevel {
            state = s, objects = Enumerable.Range(1, 3).Select(i => Prefabs.Model(s + "Building" + i, menu.transform).transform).ToArray(),
            icons = Enumerable.Range(1, 3).Select(i => Kit.Add<Image>(s + "Icon" + i, canvas)).ToArray() }).ToList();

        var finish = Kit.Add<FinishLevelManager>("FinishLevelManager", canvas);
        // The finish window's content starts hidden.
        finish.generalWindow = Hidden("generalWindow", finish);
        Transform fw = finish.generalWindow.transform;
        finish.duplicateButton = Kit.Add<Button>("duplicateButton", fw).gameObject;
        // Each name must be a public field of FinishLevelManager; each field receives a hidden
        // child of the finish window.
        foreach (string n in new[] { "playerStatsBanner", "newWeaponBanner", "rescueBanner", "goldBanner", "continuePanel", "optionButtons" })
            typeof(FinishLevelManager).GetField(n).SetValue(finish, Hidden(n, fw));
        finish.completedText = Kit.Add<Text>("completedText", fw).gameObject;
        finish.completedText.GetComponent<Text>().text = "COMPLETED";
        finish.failedText = Kit.Add<Text>("failedText", fw).gameObject;
        finish.failedText.GetComponent<Text>().text = "FAILED";
        finish.tapToContinueText = Kit.Add<Text>("tapToContinue", fw);
        finish.tapToContinueText.text = "Tap to continue";
        // The completed text, the failed text and the tap-to-continue text all start hidden.
        foreach (var g in new[] { finish.completedText, finish.failedText, finish.tapToContinueText.gameObject }) g.SetActive(false);
        // Three confetti objects are made, and each starts hidden.
        finish.confettis = Enumerable.Range(0, 3).Select(i => Hidden("confetti" + i, fw)).ToArray();
        finish.backgroundWinColor = new Color(0, 0.3f, 0, 0.8f);
        finish.backgroundLoseColor = new Color(0.3f, 0, 0, 0.8f);
        // The history button is placed in the stats window and not under the finish manager, yet
        // the finish manager holds it and its play and pay buttons.
        finish.historyButton = Kit.Add<HistoryModeButton>("historyButton", stats.window);
        finish.historyButton.timerBanner = Hidden("timerBanner", finish.historyButton);
        finish.historyButton.timeLeftLabel = Kit.Add<Text>("timeLeft", finish.historyButton.timerBanner);
        finish.playButton = Kit.Add<Button>("playButton", finish.historyButton).gameObject;
        finish.payTimeButton = Kit.Add<Button>("payTimeButton", finish.historyButton).gameObject;
        finish.pricePayQuestTimeLabel = Kit.Add<Text>("price", finish.payTimeButton);

        var circle = Kit.Add<FinishCircleController>("FinishCircle", canvas);
        circle.circle = Kit.Go("circle", circle, true).GetComponent<RectTransform>();
        circle.circle.gameObject.SetActive(false);

        var banners = Kit.Add<BannersManager>("BannersManager", canvas);
        banners.bannersParent = Kit.Add<VerticalLayoutGroup>("bannersPool", banners);
        // The banner order matters, because the buy-time banner is read from index 0 on the next
        // line.
        banners.banners = new List<BannerBase> { Banner<BuyTime_Banner>(banners), Banner<QuestInfo_Banner>(banners), Banner<BuyBullets_Banner>(banners),
            Banner<BuyLifes_Banner>(banners), Banner<DecideLevel_Banner>(banners) };
        BannerBase buyTime = banners.banners[0];
        buyTime.title = Kit.Add<Text>("title", buyTime);
        buyTime.title.text = "Out of time! Watch a video for +30 s?";
        var inGame = Kit.Add<InGameBannersController>("InGameBanners", canvas);
        inGame.panel = Hidden("panel", inGame);
        // The in-game banners sit in a hidden panel, inside a vertical layout.
        inGame.bannersParent = Kit.Add<VerticalLayoutGroup>("banners", inGame.panel);

        var settings = Popup<SettingsManager>("SettingsManager");
        // The settings window holds five option rects.
        settings.banners = Enumerable.Range(0, 5).Select(i => Kit.Go("option" + i, settings.window).GetComponent<RectTransform>()).ToArray();
        settings.mainLight = sun;
        // This reaches the boot scene's tutorial controller, so BootScene.Build must already have
        // run and set TutorialController.instance.
        settings.otherSources = new[] { TutorialController.instance.messageBehaviour.message_widget.GetComponent<AudioSource>() };
        // The rate and more-games links are set separately for each mobile platform.
        settings.rateURL = "https://play.google.com/store/apps/details?id=com.zombiegame";
        settings.rateURL_ios = "https://apps.apple.com/app/zombiegame";
        settings.moregamesURL = "https://play.google.com/store/apps/developer?id=zombiegame";
        settings.moregamesURL_ios = "https://apps.apple.com/developer/zombiegame";
        settings.privacyURL = "https://zombiegame.example/privacy";
        settings.enabledColor = Color.green; settings.disabledColor = Color.red;

        Popup<PlayerInfoWindowController>("PlayerInfoWindow");
        Popup<PlundeModeInfoWindowController>("PlunderModeInfoWindow");
        var history = Popup<HistoryModeInfoWindowController>("HistoryModeInfoWindow");
        // Four lines are made in the history info window, and each Text gets a
        // HistoryModeItemBehaviour that points back to that Text.
        for (int i = 0; i < 4; i++) { Text line = Kit.Add<Text>("line" + i, history.windowContent); line.Get<HistoryModeItemBehaviour>().text = line; }
        Popup<WeaponInfoWindowController>("WeaponInfoWindow");
        Popup<ZombieInfoWindowController>("ZombieInfoWindow");
        var waiting = Popup<WaitingGeneralWindowController>("WaitingWindow");
        waiting.text = Kit.Go("text", waiting.window);
        // The waiting window's text carries both a Text and a localisation component.
        waiting.text.AddComponent<Text>();
        waiting.text.AddComponent<I2.Loc.Localize>();
        var iaps = Popup<IapsWindowController>("IapsWindow");
        // Three gold products give 500, 1500 and 5000 gold; their prices come from the ids
        // GameData writes into StoreService.prices. Each product gets name, price and amount
        // labels, indexed from 0, for example name0, price0 and amount0.
        iaps.iapOptions = new[] { ("com.zombiegame.gold1", 500), ("com.zombiegame.gold2", 1500), ("com.zombiegame.gold3", 5000) }
            .Select((x, i) => new GoldIAP { bundle = x.Item1, amount = x.Item2, nameLabel = Kit.Add<Text>("name" + i, iaps.window),
                priceLabel = Kit.Add<Text>("price" + i, iaps.window), amountLabel = Kit.Add<Text>("amount" + i, iaps.window) }).ToList();
        // The banners reuse the RectTransforms of the name labels, one per product.
        iaps.banners = iaps.iapOptions.Select(o => o.nameLabel.GetComponent<RectTransform>()).ToArray();
    }

    static WidgetUI Widget(string name, GameManager.GameState states, bool inTutorial)
    {
        GameObject g = Kit.Go(name, canvas);
        Kit.Go("content", g);
        // Each widget is made under the canvas with a "content" child. It slides from (0, -400) to
        // (0, 0) and is shown automatically in the listed states.
        return new WidgetUI { ui = g, state = states, automatic = true, enabled_in_tutorial = inTutorial, startPos = new Vector2(0, -400), endPos = Vector2.zero };
    }

    static GameObject Hidden(string name, GameObject parent) => Hidden(name, parent.transform);
    /// <summary>
    /// Creates a child under the given parent and deactivates it before returning it; the
    /// GameObject overload forwards here with the parent's transform.
    /// </summary>
    static GameObject Hidden(string name, Component parent)
    {
        GameObject g = Kit.Go(name, parent);
        g.SetActive(false);
        return g;
    }

    // a window that opens over the rest: its content starts hidden
    static T Popup<T>(string name) where T : MonoBehaviour
    {
        // T must have a public field named "window", or the SetValue call throws; "windowContent"
        // is optional and set only when the field exists.
        T c = Kit.Add<T>(name, canvas);
        GameObject window = Hidden("window", c);
        typeof(T).GetField("window").SetValue(c, window);
        var content = typeof(T).GetField("windowContent");
        if (content != null) content.SetValue(c, Kit.Go("windowContent", window));
        return c;
    }

    // a window of the base (or the level's start window) with its button on the bottom bar
    static T Menu<T>(string name, UIState state, bool onBar) where T : BaseWindow
    {
        // Builds on Popup, so T needs the same "window" field. The menu button then goes on the
        // bottom bar or under the window itself.
        T c = Popup<T>(name);
        c.windowType = state;
        c.activeColor = Color.yellow;
        c.inactiveColor = Color.white;
        GameObject button = Kit.Go(name + "Button", onBar ? bar : c.transform);
        button.AddComponent<Button>();
        c.menuOptionBackground = button.AddComponent<Image>();
        c.menuButton = button;
        c.menuIcon = Kit.Add<Image>("icon", button);
        c.sectionNameLabel = Kit.Add<Text>("sectionName", button);
        // The label's translation key is picked by state, and any state other than the three named
        // ones takes the heliport key. The label starts hidden.
        c.sectionNameLabel.text = I2.Loc.LocalizationManager.GetTranslation(state == UIState.MARKET ? "herreria" : state == UIState.GIFTS ? "granja"
            : state == UIState.LABORATORY ? "laboratorio" : "helipuerto");
        c.sectionNameLabel.gameObject.SetActive(false);
        c.notificationImage = Hidden("notification", button);
        // The ?. operator skips window types that have no notificationAmountTxt field, so the
        // amount text is made only where such a field exists.
        typeof(T).GetField("notificationAmountTxt")?.SetValue(c, Kit.Add<Text>("notificationAmount", c.notificationImage));
        return c;
    }

    static T Banner<T>(BannersManager m) where T : BannerBase
    {
        // Each banner is named after its type and placed in the shared vertical layout. It gets a
        // CanvasRenderer and starts hidden.
        T b = Kit.Add<T>(typeof(T).Name, m.bannersParent);
        b.showEffect = ShowEffect.BASIC;
        b.gameObject.AddComponent<CanvasRenderer>();
        b.gameObject.SetActive(false);
        return b;
    }

    // the level's start window: weapon choice, quest targets, and the helicopter that brings and takes the player
    static void StartLevel(StartLevelManager slm)
    {
        // The start window uses four item prefabs: weapon choices, zombie quest targets, gold, and
        // survivor quest targets.
        slm.select_weapon_ui_prefab = Prefabs.StartWeaponItem;
        slm.zombie_quest_ui_prefab = Prefabs.ZombieQuestItem;
        slm.gold_ui_prefab = Prefabs.GoldItem;
        slm.survivor_quest_ui_prefab = Prefabs.SurvivorQuestItem;
        slm.layout = Kit.Go("weapons", slm.window).transform;
        slm.scroll = slm.layout.gameObject.AddComponent<HorizontalScrollSnap>();
        slm.scroll.content = slm.layout;
        // Every page change calls OnChangedCenteredItem, and the page number itself is ignored.
        slm.scroll.OnSelectionPageChangedEvent.AddListener(page => slm.OnChangedCenteredItem());
        slm.questTargetsLayout = Kit.Go("questTargets", slm.window).transform;
        slm.startBanner = Kit.Go("startBanner", slm.window).GetComponent<RectTransform>();
        slm.weaponsBanner = Kit.Go("weaponsBanner", slm.window).GetComponent<RectTransform>();
        slm.clouds = Prefabs.Model("Clouds", slm.transform);
        // The clouds animation has length 4 and repeats.
        Prefabs.Anim(slm.clouds, ("clouds", 4f)).clip.wrapMode = WrapMode.Loop;
        slm.cloudsPlane = Prefabs.Model("CloudsPlane", slm.transform);

        // This reads the helicopter stored by World, so World must run before UI.
        slm.helicopterParent = helicopter;
        GameObject body = Prefabs.Model("HelicopterBody", slm.helicopterParent.transform);
        // HelicopterSound sits on the same body as the animation, because Unity animation events
        // call methods on the components of the animated GameObject.
        body.AddComponent<HelicopterSound>();
        var move = Prefabs.Anim(body, ("helicopter_arrive_animation", 3f), ("helicopter_start_fly_animation", 2.5f));
        // The arrival clip calls StartSound at 0 and FinishSound at 2.8, just before its end at 3.
        // The start-fly clip only calls StartSound.
        move["helicopter_arrive_animation"].clip.AddEvent(new AnimationEvent { functionName = "StartSound", time = 0f });
        move["helicopter_arrive_animation"].clip.AddEvent(new AnimationEvent { functionName = "FinishSound", time = 2.8f });
        move["helicopter_start_fly_animation"].clip.AddEvent(new AnimationEvent { functionName = "StartSound", time = 0f });
        // The rotor has three clips, and only the idle flight repeats.
        slm.helicopter = Prefabs.Anim(Kit.Go("rotor", body), ("idle_fly", 1f), ("start_fly", 1f), ("finish_fly", 1f));
        slm.helicopter["idle_fly"].clip.wrapMode = WrapMode.Loop;
        // The driver's enter and exit clips each have length 1.
        slm.deiverAnim = Prefabs.Anim(Kit.Go("driver", body), ("enter", 1f), ("exit", 1f));
        // The whole helicopter starts hidden until the level start needs it.
        slm.helicopterParent.SetActive(false);
    }
}
