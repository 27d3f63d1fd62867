// Scene 0, "Boot": the managers that keep themselves across scenes with DontDestroyOnLoad.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates the boot scene's managers one after another through Kit.Add, giving each a fixed name
/// and filling it from GameData, Prefabs and clips made by Clip. GameData.Build has to run first,
/// because the weapon, zombie, level, survivor, level-table, stats, world and tutorial lists are
/// read here and ToList on a null list throws. The tutorial controller is built last by Tutorial,
/// which wires its named children into fields by reflection. Kit.Wake is called only once every
/// object has been added.
/// </summary>
public static class BootScene
{
    public static void Build()
    {
        var gm = Kit.Add<GameManager>("GameManager");
        gm.forceResetTime = 0.25f;
        // Both timer tables hold six entries that rise in steps of 60 from 0.
        gm.blacksmithTimes = new[] { 0, 60, 120, 180, 240, 300 };
        gm.scientistTimes = new[] { 0, 60, 120, 180, 240, 300 };

        Kit.Add<LevelManager>("LevelManager").levelModes = GameData.LevelModes;

        var weapons = Kit.Add<WeaponManager>("WeaponManager");
        // ToList gives the manager its own list, so adding or removing entries there leaves
        // GameData.Weapons unchanged; the WeaponData objects are still shared.
        weapons.weapons = GameData.Weapons.ToList();
        weapons.weaponPickupPrefab = Prefabs.WeaponPickup;

        var zombies = Kit.Add<ZombiesManager>("ZombiesManager");
        zombies.zombies = GameData.Zombies.ToList();
        // Both zombie prefab fields take the prefab of the first zombie in GameData.Zombies, so
        // that list must hold at least one entry.
        zombies.zombiePrefab = zombies.zombie_wolf_Prefab = GameData.Zombies[0].prefab;

        var survivors = Kit.Add<SurvivorManager>("SurvivorManager");
        survivors.survivor_prefab = Prefabs.Survivor;
        survivors.survivor_meshes = GameData.Survivors;
        survivors.masterMesh = GameData.Mesh("master");

        var music = Kit.Add<MusicManager>("MusicManager");
        music.source = music.Get<AudioSource>();
        music.source.loop = true;                               // the music source loops, as its scene sets it
        music.button = Clip("button", 0.2f);
        // One clip is paired with each music scene: the menu track is 90 long and the game track
        // is 120.
        music.musics = new List<MusicType> { new MusicType { type = MusicScene.MENU, clip = Clip("menu_music", 90) },
                                             new MusicType { type = MusicScene.GAME, clip = Clip("game_music", 120) } };

        var levels = Kit.Add<PlayerLevelManager>("PlayerLevelManager");
        levels.levelsContainer = GameData.LevelTable;
        levels.statsContainer = GameData.Stats;

        var world = Kit.Add<WorldManager>("WorldManager");
        world.defaultObstacle_prefab = Prefabs.Obstacle;
        world.detailPrefab = Prefabs.Detail;
        world.currentData = GameData.World;

        Kit.Add<PlayerProperties>("PlayerProperties");

        var audio = Kit.Add<AudioManager>("AudioManager");
        audio.source = audio.Get<AudioSource>();
        // The eighteen effect names each become a clip of length 0.5, kept in the listed order.
        // The weapon sounds GameData assigns ("gun" and "slash") are among these names.
        audio.sounds = new[] { "bow", "break_box", "close", "confetti", "desbloquear", "footstep", "gun", "helicopterFinish", "helicopterStart",
            "losestinger", "pickup", "popup_accept", "popup_appear", "slash", "step_completed", "window", "winstinger", "zombieHit" }
            .Select(n => Clip(n, 0.5f)).ToList();

        // The cast to Component chooses the Kit.Add overload whose parent is a Component; null
        // means the loader has no parent.
        var loader = Kit.Add<SceneLoader>("SceneLoader", (Component)null, true);
        loader.Get<Canvas>();
        loader.fadePanel = Kit.Add<CanvasGroup>("fadePanel", loader);
        // The fade panel gets a black Image and starts hidden.
        loader.fadePanel.gameObject.AddComponent<Image>().color = Color.black;
        loader.fadePanel.gameObject.SetActive(false);

        Kit.Add<AdsManager>("AdsManager");

        Tutorial();
        Kit.Wake();
    }

    /// <summary>
    /// Builds a bare AudioClip that has only its name and length set. BootScene uses it for music,
    /// effects and the tutorial's typing sound.
    /// </summary>
    public static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    // The tutorial's controller with its own canvas and camera: messages, highlights, the hand.
    static void Tutorial()
    {
        var tc = Kit.Add<TutorialController>("TutorialController");
        tc.tutorialData = GameData.Tutorial;
        tc.highlightShader = Shader.Find("Tutorial/Highlight");
        tc.normalShader = Shader.Find("Standard");
        tc.tutorialCamera = Kit.Add<Camera>("TutorialCamera", tc);
        tc.tutorialCamera.orthographic = true;
        // The orthographic tutorial camera sits at x = 1000, far from the game camera near the
        // origin and from the UI camera at x = -1000 that GameScene sets up. It starts inactive.
        tc.tutorialCamera.transform.position = new Vector3(1000, 0, -10);
        tc.tutorialCamera.gameObject.SetActive(false);
        tc.tutorialCanvas = Kit.Add<Canvas>("TutorialCanvas", tc, true);
        tc.tutorialCanvas.enabled = false;
        Transform canvas = tc.tutorialCanvas.transform;

        var highlight = Kit.Go("highlightPanel", canvas);
        // A fully transparent image, hidden until a highlight is shown.
        highlight.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        highlight.SetActive(false);
        tc.highlightPanel = highlight.transform;
        tc.targetMark = Kit.Add<Image>("targetMark", canvas);
        tc.targetMark.gameObject.SetActive(false);
        foreach (string item in new[] { "weaponItem", "boxItem", "adnItem", "hand" })
        {
            GameObject g = Kit.Go(item, canvas);
            Kit.Add<Image>("icon", g);
            g.SetActive(false);
            // Each name in the array must match a public field of TutorialController exactly;
            // otherwise GetField returns null and the SetValue call throws NullReferenceException.
            typeof(TutorialController).GetField(item).SetValue(tc, g);
        }

        var msg = Kit.Add<TutorialMessageBehaviour>("TutorialMessage", canvas);
        msg.message_widget = Kit.Go("messageWidget", msg);
        // The typing sound loops on the message widget. GameScene reaches this AudioSource through
        // TutorialController.instance and passes it to the settings as another audio source.
        var typing = msg.message_widget.AddComponent<AudioSource>();
        typing.clip = Clip("typing", 0.5f);
        typing.loop = true;
        msg.message_widget.AddComponent<Image>();
        msg.message_widget.SetActive(false);
        msg.messageDescription = Kit.Add<Text>("messageText", msg.message_widget);
        msg.touchToContinueTxt = Kit.Add<Text>("touchToContinue", msg.message_widget);
        msg.touchToContinueTxt.text = "Touch to continue";
        msg.touchToContinueTxt.gameObject.SetActive(false);
        msg.fade_background = Kit.Go("fadeBackground", msg);
        msg.fade_background.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        msg.fade_background.SetActive(false);
        foreach (string icon in new[] { "nextIcon", "bottomIcon", "topIcon" })
        {
            GameObject g = Kit.Go(icon, msg.message_widget);
            g.AddComponent<Image>();
            g.SetActive(false);
            // These icon names must also be public fields of TutorialMessageBehaviour, or SetValue
            // throws on a null FieldInfo.
            typeof(TutorialMessageBehaviour).GetField(icon).SetValue(msg, g);
        }
        tc.messageBehaviour = msg;
    }
}
