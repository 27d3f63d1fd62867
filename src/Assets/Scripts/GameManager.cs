/*
 * Persistent singleton that steps the game through its `state` values and ties world building, UI,
 * camera, timer and tutorial together. When the "Game" scene loads, OnSceneLoaded picks one of
 * three paths: tutorial, base menu world, or a level world. OnWorldGenerationFinished then
 * schedules InitializeWorld, which sets up each world type and, for the base, enters the menu
 * through OnGameReadyToPlay. During play it counts ADN, gold and rescued survivors, and
 * QuestCompleted checks these against the current level. OnFinishLevel sorts the result into a
 * win, a loss, or an ad-backed continue offer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {
    public static GameManager instance;
    /// <summary>
    /// Values are distinct powers of two; the code here only assigns and compares single values.
    /// </summary>
    public enum GameState {
        Loading = 1,
        BuildingLevel = 2,
        Initializing = 4,
        WaitingStart = 8,
        Starting = 16,
        Playing = 32,
        Lost = 64,
        Menu = 128,
        Tutorial = 256,
        Completed = 512
    }

    public WorldType worldType;
    public QuestType lastLevelType;
    public QuestType currentLvlType;

    public GameState state;

    [Header("TESTING")]

    public bool forceReset;
    /// <summary>
    /// Delay in seconds before ForceReset reloads scene 1. With forceReset set, Awake starts in
    /// FOREST instead of BASE, so every reload builds a level again.
    /// </summary>
    public float forceResetTime = 0.25f;


    /// <summary>
    /// Per-run counters, zeroed by OnStartGame and compared by QuestCompleted.
    /// </summary>
    public int adnAmount;
    public int survivorAmount;
    public int goldAmount;
    /// <summary>
    /// Survives scene reloads with this object, so OnSceneLoaded can still read the previous
    /// level's outcome.
    /// </summary>
    public LevelResult lastResult;

    public int[] blacksmithTimes;
    public int[] scientistTimes;
    private void Awake() {
        // Every Awake overwrites the static reference with the newest object; DontDestroyOnLoad
        // keeps worldType and lastResult across scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (forceReset) {
            worldType = WorldType.FOREST;
        } else {
            worldType = WorldType.BASE;
        }
    }

    public void OnSceneLoaded() {
        Debug.Log("Game manager on scene loaded");
        PlayerProperties.instance.UpdateUI();
        // Tutorial step 0 takes over the whole load, skipping the unlock check, base/level
        // building and forceReset.
        if (TutorialController.instance.tutorial_enabled && TutorialController.instance.tutorialPlayerData.step == 0) {
            worldType = WorldType.TUTORIAL;
            state = GameState.Tutorial;
            currentLvlType = QuestType.COLLECT_ADN;
            WorldGenerator.instance.CreateTutorialLevel();
            TutorialController.instance.OnStartTutorial();
        } else {

            // lastResult here is still the result of the level just played. A COLLECT_ADN win that
            // leaves the player at level 5 starts the first unlock step.
            if (instance.lastResult == LevelResult.WIN && instance.currentLvlType == QuestType.COLLECT_ADN && PlayerProperties.instance.playerData.level == 5) {
                Debug.Log("Reach level 5, unlock rescue mission");
                TutorialController.instance.OnStartUnlockTutorial(TutorialController.instance.tutorialData.unlock_steps[0]);
            }

            // A world left over from the tutorial falls back to the base.
            if (worldType == WorldType.TUTORIAL) {
                worldType = WorldType.BASE;
            }

            state = GameState.BuildingLevel;

            if (worldType == WorldType.BASE) {
                WorldGenerator.instance.CreateMenuWorld();
                MenuManager.instance.Initialize();
                MarketManager.instance.Initialize();
                GiftManager.instance.Initialize();
                if (TutorialController.instance.tutorial_enabled && TutorialController.instance.tutorialPlayerData.step == 1) {
                    TutorialController.instance.OnStartTutorial();
                }
            } else {
                // Level worlds record their type and clear the old result; a levelData.level of 0
                // is raised to 1 before generation.
                lastLevelType = currentLvlType;
                lastResult = LevelResult.NONE;
                if (PlayerProperties.instance.playerData.levelData.level == 0) {
                    PlayerProperties.instance.playerData.levelData.level += 1;
                }

                WorldGenerator.instance.CreateWorld(worldType);
            }

            if (forceReset) {
                Invoke("ForceReset", forceResetTime);
            }
        }
    }

    public void ForceReset() {
        SceneLoader.instance.LoadScene(1, 1, 0);
    }

    /// <summary>
    /// Must run before each run so counts from the previous level don't carry into QuestCompleted.
    /// </summary>
    public void OnStartGame() {
        adnAmount = 0;
        survivorAmount = 0;
        goldAmount = 0;

        UIController.instance.OnStartGame();
        CameraBehaviour.instance.StartGame();
        state = GameState.WaitingStart;
    }

    public void OnTakeADN() {
        adnAmount++;
    }

    public void OnTakeGold(int amount) {
        goldAmount += amount;
    }

    public void OnRescueSurvivor() {
        survivorAmount++;
    }

    /// <summary>
    /// Tutorial always passes. ZOMBIE needs adnAmount to equal quest_zombie_amount exactly, so a
    /// target of 3 with 4 collected returns false. RESCUE needs at least one survivor. COLLECT_GOLD
    /// needs goldAmount to equal totalGoldPickUpsAmount. Any other level type passes.
    /// </summary>
    public bool QuestCompleted() {
        if (TutorialController.instance.tutorial_enabled) return true;
        if (WorldGenerator.instance.currentLevel.levelType == LevelType.ZOMBIE) {
            if (adnAmount == WorldGenerator.instance.currentLevel.quest_zombie_amount) {
                return true;
            } else {
                return false;
            }
        } else if (WorldGenerator.instance.currentLevel.levelType == LevelType.RESCUE) {
            if (survivorAmount >= 1) {
                return true;
            } else {
                return false;
            }
        } else if (WorldGenerator.instance.currentLevel.levelType == LevelType.COLLECT_GOLD) {
            if (goldAmount == WorldGenerator.instance.totalGoldPickUpsAmount) {
                return true;
            } else {
                return false;
            }
        }
        return true;

    }
    /// <summary>
    /// Level worlds enter Playing with a cleared result, and the tutorial skips the timer; the base
    /// enters Menu. The UI then refreshes from the new state.
    /// </summary>
    public void OnGameReadyToPlay() {

        if (worldType != WorldType.BASE) {
            lastResult = LevelResult.NONE;
            state = GameState.Playing;
            if (worldType != WorldType.TUTORIAL) {
                TimeManager.instance.OnReadyToPlay();
            }
        } else {
            state = GameState.Menu;
        }

        Debug.Log("On Game Ready To Play");
        UIController.instance.ShowUIByCurrentGameState();
        CrossyController.instance.OnReadyToPlay();
    }

    public void OnWorldGenerationFinished() {
        state = GameState.Initializing;
        // Invoked by name, so renaming InitializeWorld breaks this call without a compile error.
        Invoke("InitializeWorld", 0.05f);
    }

    /// <summary>
    /// Each world type sets its camera first. FOREST starts the timer with the level's
    /// timeAvailable. Only the BASE branch calls OnGameReadyToPlay itself.
    /// </summary>
    public void InitializeWorld() {
        state = GameState.Starting;
        if (worldType == WorldType.TUTORIAL) {
            CameraBehaviour.instance.SetTutorialStartCamera();
            UIController.instance.StartInGameUITutorial();
            ZombiesManager.instance.CreateTutorialZombies();
        } else if (worldType == WorldType.FOREST) {
            CameraBehaviour.instance.SetStartCamera();
            ZombiesManager.instance.CreateRandomZombies();
            UIController.instance.OnCreateQuestTargetHUDs();
            UIController.instance.StartInGameUI();
            TimeManager.instance.StartTime(WorldGenerator.instance.currentLevel.timeAvailable);
        } else if (worldType == WorldType.BASE) {
            CameraBehaviour.instance.SetMenuCamera();

            instance.OnGameReadyToPlay();
            UIController.instance.UpdateMenuUI();
            MenuManager.instance.EnableNeededGraphics();
            StartLevelManager.instance.StartCoroutine("StartMenu");
        }
    }



    public void OnContinueGame() {
        // Clearing the result before zooming out lets the run resume as if no finish happened.
        lastResult = LevelResult.NONE;
        FinishCircleController.instance.ZoomOut();
    }

    /// <summary>
    /// An OUT_OF_TIME result becomes LOST once the buy-steps banner has been used. Otherwise, if an
    /// ad is ready, the finish circle zooms in and the method returns early, keeping lastResult as
    /// OUT_OF_TIME. With no ad ready it becomes LOST. Results other than WIN and LOST skip both
    /// handlers but still reach FinishLevelManager.
    /// </summary>
    public void OnFinishLevel(LevelResult result) {

        lastResult = result;

        if (InGameBannersController.instance.used && lastResult == LevelResult.OUT_OF_TIME) {
            result = lastResult = LevelResult.LOST;
        }
        if (result == LevelResult.OUT_OF_TIME) {
            if (AdsManager.instance.IsAdReady()) {
                FinishCircleController.instance.StartCoroutine("ZoomInRoutine", true);
                return;
            } else {
                result = lastResult = LevelResult.LOST;
            }
        }

        if (lastResult == LevelResult.WIN) {
            OnCompleteLevel();
        } else if (lastResult == LevelResult.LOST) {
            OnLoseLevel();
        }


        // Runs for every result that doesn't take the early return.
        MusicManager.instance.PlayMusic(MusicScene.GAME, false);
        UIController.instance.HideAllEnabledUI();

        TimeManager.instance.OnFinishLevel();
        FinishLevelManager.instance.OnFinishLevel(result);
    }

    public void OnFinishWithSaveMe() {
        InGameBannersController.instance.ShowBuyStepsBanner();
    }

    /// <summary>
    /// Turning OUT_OF_TIME into LOST first stops OnFinishLevel from offering the ad continue again.
    /// </summary>
    public void OnFinishWithoutSaveMe() {
        if (lastResult == LevelResult.OUT_OF_TIME) {
            lastResult = LevelResult.LOST;
        }
        OnFinishLevel(lastResult);
    }

    public void OnCompleteLevel() {
        state = GameState.Completed;
        // Opens the trap door block so the player can walk onto it after winning.
        WorldGenerator.instance.trapDoorBlock.isWalkable = true;

        CrossyController.instance.OnCancelGame();
        PlayerProperties.instance.OnCompleteLevel();
        TimeManager.instance.OnCompleteLevel();
        UIController.instance.OnCompleteLevel();
        ZombiesManager.instance.OnFinishGame();
        SurvivorManager.instance.OnCompleteGame();
    }

    public void OnLoseLevel() {
        state = GameState.Lost;
        CameraBehaviour.instance.canMove = false;
        CrossyController.instance.OnCancelGame();
        ZombiesManager.instance.OnFinishGame();
        TimeManager.instance.OnCompleteLevel();
        UIController.instance.OnCompleteLevel();
        PlayerProperties.instance.OnLost();
        // A loss during the tutorial restarts it instead of ending it.
        if (TutorialController.instance.tutorial_enabled) {
            TutorialController.instance.OnRestartTutorial();
        }
    }

    public void OnContinue() {
        // Reloads the same scene as ForceReset; OnSceneLoaded then builds from the current
        // worldType.
        SceneLoader.instance.LoadScene(1, 1, 0);
    }

    public void OnReachBlockInMenu(Block b) {
    }
    private void OnEnable() {
        // Paired with OnDisable so the handler is registered only while this object is enabled.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable() {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
        // Only the "Game" scene becomes active and triggers OnSceneLoaded; other scenes are
        // ignored.
        if (scene.name == "Game") {
            SceneManager.SetActiveScene(scene);
            OnSceneLoaded();
           
        }
    }
}
