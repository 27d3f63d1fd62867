// Jobs 8 (quest and finish), 9 (time) and 19 (in-game banners), and the rules they rest on.
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

// A returning player (tutorial passed through the game's own save) playing the levels started from the base.
public abstract class LevelTest : GameTest
{
    protected static GameManager Gm => GameManager.instance;
    /// <summary>
    /// The live level record; BootReturning writes the day into it before saving.
    /// </summary>
    protected static PlayerLevel Progress => PlayerProperties.instance.playerData.levelData;

    /// <summary>
    /// Boots once to create the saves, marks the tutorial passed with every building tutorial off,
    /// sets the day, saves both, then boots again.
    /// </summary>
    protected void BootReturning(int day = 1)
    {
        Boot();
        TutorialController.instance.tutorialPlayerData = new PlayerTutorialData { step = 2, tutorial_herreria_enabled = false,
            tutorial_helipuerto_enabled = false, tutorial_granja_enabled = false, tutorial_laboratorio_enabled = false };
        TutorialController.instance.SaveTutorialData();
        Progress.level = day;
        PlayerProperties.instance.SavePlayerData();
        // This boot reads the state back from the prefs file, so the edits above take effect only
        // through the saves.
        Boot();
    }

    // what the base's button does, then the start window's play button; returns once the helicopter has left the player
    protected void Play(string startCall)
    {
        // A null startCall skips the base's button, for cases where a finished level already leads
        // to the start window, such as a lost day level.
        if (startCall != null) Run("wait 1", startCall);
        Run("wait 4", "call StartLevelManager OnStartLevel");
        // Waits up to 15 s of game time for Playing; Until fails the test if that state is never
        // reached.
        Until(() => Gm.state == GameManager.GameState.Playing, 15);
    }

    protected void Until(Func<bool> done, float seconds)
    {
        // Polls in 0.25 s steps of game time, so seconds = 2 allows at most 8 waits; the final
        // assert reports the limit when done never becomes true.
        for (float t = 0; t < seconds && !done(); t += 0.25f) Run("wait 0.25");
        Assert.True(done(), "not reached in " + seconds + " s");
    }

    /// <summary>
    /// The tap command takes the row, then the column, the same order as grid[x, z].
    /// </summary>
    protected string Tap(Block b) => Run("tap " + b.rowIndex + " " + b.columnIndex);

    // taps again each time the player stands still (a closed door on the way is opened first)
    protected void TapUntil(Block b, Func<bool> done, float seconds)
    {
        Tap(b);
        for (float t = 0; t < seconds && !done(); t += 0.25f)
        {
            Run("wait 0.25");
            // It taps again only when the player has no target and the goal is still unmet, so a
            // walk in progress is not restarted.
            if (CrossyController.instance.currentTarget == null && !done()) Tap(b);
        }
        Assert.True(done(), "not reached in " + seconds + " s");
    }

    // the saved progress as the next boot reads it
    protected static PlayerLevel Saved => new PlayerLevel(JSON.Parse(PlayerPrefs.GetString("player"))["level"]);
}

public class QuestFinishTests : LevelTest
{
    static FinishLevelManager Finish => FinishLevelManager.instance;
    static InGameBannersController Banners => InGameBannersController.instance;
    /// <summary>
    /// Looks a banner up by its type; callers cast the result to read its own fields.
    /// </summary>
    static BannerBase Banner<T>() => BannersManager.instance.GetBanner(typeof(T));

    [Fact]
    public void DayLevelDnaCounterTrapDoorWinSavesTheDayAndGoesBackToBase()
    {
        BootReturning(1);
        Play("call FinishLevelManager OnStartLevel");
        // The quest count drives both the counter text, which starts at 0/quest, and the number of
        // DNA pickups expected.
        int quest = WorldGenerator.instance.currentLevel.quest_zombie_amount;
        Assert.Equal("0/" + quest, UIController.instance.currentQuestInfoTxt.text);

        // the quest zombies fall (combat is job 7) and their DNA is picked up where it fell
        foreach (ZombieBehaviour z in ZombiesManager.instance.zombies_for_quest.ToList()) z.OnDied();
        Run("wait 1");
        ADNPickUpBehaviour[] dna = UnityEngine.Object.FindObjectsOfType<ADNPickUpBehaviour>();
        Assert.Equal(quest, dna.Length);
        // Each pickup's action is started directly, without walking to it; after the wait the DNA
        // total and the counter reach the quest count.
        foreach (ADNPickUpBehaviour d in dna) d.OnStartAction();
        Run("wait 2");
        Assert.Equal(quest, Gm.adnAmount);
        Assert.Equal(quest + "/" + quest, UIController.instance.currentQuestInfoTxt.text);

        // With the quest done, tapping the trap door finishes the level; the 20 s limit covers the
        // walk there.
        Tap(WorldGenerator.instance.trapDoorBlock);
        Until(() => Gm.state == GameManager.GameState.Completed, 20);
        Until(() => Finish.tapToContinueText.gameObject.activeSelf, 8);
        Assert.True(Shown(Finish.completedText) && Shown(Finish.playerStatsBanner));
        Assert.Equal(LevelResult.WIN, Finish.result);
        // Saved reads the prefs file, so day 2 here shows the win was written, with no gold or
        // rescue levels counted.
        Assert.Equal(2, Saved.level);
        Assert.Equal(0, Saved.goldLevel + Saved.rescueBlacksmithLevel + Saved.rescueFarmerLevel + Saved.rescueScientistLevel);

        Run("call FinishLevelManager TapToContinue", "wait 3");
        Assert.Equal(WorldType.BASE, Gm.worldType);
        Assert.Equal(9, WorldGenerator.instance.grid.GetLength(0));
        // Back at the base, the day counter reads 2 out of 40.
        Assert.Equal("2/40", UIController.instance.currentDayTxt.text);
    }

    [Fact]
    public void CountdownRunsOutAndAVideoBuysThirtySeconds()
    {
        BootReturning(1);
        Play("call FinishLevelManager OnStartLevel");
        float left = TimeManager.instance.leftTime;
        Run("wait 2");
        // Two seconds of game time take about two off the countdown, give or take 0.1 s.
        Assert.InRange(TimeManager.instance.leftTime, left - 2.1f, left - 1.9f);
        Assert.Equal(Mathf.CeilToInt(TimeManager.instance.leftTime).ToString(), UIController.instance.currentSecondsAmountTxt.text);

        // Waits as long as the time left; when it runs out, the buy-time banner appears while the
        // game is still Playing.
        Until(() => Shown(Banner<BuyTime_Banner>()), left);
        Assert.Equal("0", UIController.instance.currentSecondsAmountTxt.text);
        Assert.Equal(0f, Time.timeScale);                                   // paused while the player decides
        Assert.Equal(GameManager.GameState.Playing, Gm.state);

        // Watching the video shows a loading window first; once the time scale is back to 1, the
        // clock holds 29 to 30 s.
        Run("call BuyTime_Banner OnWatchVideoToGetSteps", "wait 0.1");
        Assert.True(Shown(WaitingGeneralWindowController.instance.window));
        Assert.Equal("Loading video...", WaitingGeneralWindowController.instance.text.GetComponent<UnityEngine.UI.Text>().text);
        Until(() => Time.timeScale == 1f, 5);
        Assert.InRange(TimeManager.instance.leftTime, 29f, 30f);
        Run("wait 2");
        Assert.False(Shown(WaitingGeneralWindowController.instance.window) || Shown(Banners.panel));
        // Two more seconds bring it to 27 to 28.5 s, with the window and the banner panel closed
        // and no result recorded.
        Assert.InRange(TimeManager.instance.leftTime, 27f, 28.5f);           // counting down again
        Assert.Equal(GameManager.GameState.Playing, Gm.state);
        Assert.Equal(LevelResult.NONE, Gm.lastResult);
    }

    [Fact]
    public void TheTrapDoorBeforeTheQuestShowsTheQuestBannerWhichHidesItself()
    {
        BootReturning(1);
        Play("call FinishLevelManager OnStartLevel");
        Block start = CrossyController.instance.currentBlock;
        Tap(WorldGenerator.instance.trapDoorBlock);
        // Half a second is enough for the quest banner to appear; two more seconds and it has
        // closed itself.
        Run("wait 0.5");
        var quest = (QuestInfo_Banner)Banner<QuestInfo_Banner>();
        Assert.True(Shown(quest) && Shown(Banners.panel));
        Assert.Equal("You still need more DNA!", quest.messageTxt.text);
        Assert.Equal(WorldGenerator.instance.currentLevel.quest_zombie_amount.ToString(), quest.description.text);
        Run("wait 2");
        Assert.False(Shown(quest) || Shown(Banners.panel));
        Assert.Same(start, CrossyController.instance.currentBlock);        // the player was not sent to the trap door
        Assert.Equal(GameManager.GameState.Playing, Gm.state);
    }

    // What each level type asks before the trap door lets the player out, and what the quest banner says is missing.
    [Fact]
    public void QuestCompletionAndItsBannerPerLevelType()
    {
        BootReturning(1);
        Play("call FinishLevelManager OnStartLevel");
        var quest = (QuestInfo_Banner)Banner<QuestInfo_Banner>();
        // Level takes the entry at index 1 of the given mode and is swapped into currentLevel, so
        // QuestCompleted judges by that mode's rules.
        GameLevelData Level(QuestType t) => LevelManager.instance.levelModes.Find(m => m.type == t).levels[1];
        // Missing shows the quest banner and joins its message and description, which name what is
        // still missing: one DNA, one survivor, or gold as taken/total.
        string Missing() { Banners.ShowQuestBanner(); return quest.messageTxt.text + " " + quest.description.text; }

        WorldGenerator.instance.currentLevel = Level(QuestType.COLLECT_ADN);
        int need = WorldGenerator.instance.currentLevel.quest_zombie_amount;
        Assert.True(need > 1);
        // Taking need - 1 leaves one missing, so the description reads 1.
        for (int i = 0; i < need - 1; i++) Gm.OnTakeADN();
        Assert.False(Gm.QuestCompleted());
        Assert.Equal("You still need more DNA! 1", Missing());
        Gm.OnTakeADN();
        Assert.True(Gm.QuestCompleted());

        WorldGenerator.instance.currentLevel = Level(QuestType.RESCUE_FARMER);
        Assert.False(Gm.QuestCompleted());
        Assert.Equal("You still have to rescue the survivor! 1", Missing());
        Gm.OnRescueSurvivor();
        Assert.True(Gm.QuestCompleted());

        WorldGenerator.instance.currentLevel = Level(QuestType.COLLECT_GOLD);
        // With the gold total set to 3, taking 2 shows 2/3, and the third take completes the
        // quest.
        WorldGenerator.instance.totalGoldPickUpsAmount = 3;
        Gm.OnTakeGold(2);
        Assert.False(Gm.QuestCompleted());
        Assert.Equal("You still need more gold! 2/3", Missing());
        Gm.OnTakeGold(1);
        Assert.True(Gm.QuestCompleted());

        // a new level starts every counter again
        Gm.OnStartGame();
        Assert.False(Gm.QuestCompleted());
        TutorialController.instance.tutorial_enabled = true;              // the tutorial level never holds the player back
        Assert.True(Gm.QuestCompleted());
    }

    // Out of time with no video watched is a loss: saved without progress, and the day is played again.
    [Fact]
    public void OutOfTimeWithoutAVideoIsLostAndASecondTimeIsNotOfferedAgain()
    {
        BootReturning(3);
        Play("call FinishLevelManager OnStartLevel");
        // Setting the clock to half a second lets it run out within the 3 s wait.
        TimeManager.instance.leftTime = 0.5f;
        Until(() => Shown(Banner<BuyTime_Banner>()), 3);
        Assert.Equal("Out of time! Watch a video for +30 s?", Banner<BuyTime_Banner>().title.text);
        // Declining the video ends the level as a loss, with the time scale back to 1 and the
        // saved day still 3.
        Run("call BuyTime_Banner OnCancel");
        Until(() => Gm.state == GameManager.GameState.Lost, 3);
        Assert.Equal(LevelResult.LOST, Gm.lastResult);
        Assert.Equal(1f, Time.timeScale);
        Until(() => Finish.tapToContinueText.gameObject.activeSelf, 5);
        Assert.True(Shown(Finish.failedText));
        Assert.Equal(3, Saved.level);

        Run("call FinishLevelManager TapToContinue");                      // the same day again
        // Tap to continue already leads back to the start window, so only its play button is
        // pressed.
        Play(null);
        Assert.Equal(WorldType.FOREST, Gm.worldType);
        Assert.Equal(3, WorldGenerator.instance.currentLevel.level);
        // The banner's used flag is cleared for the replayed level, so the video offer comes
        // again.
        Assert.False(Banners.used);

        TimeManager.instance.leftTime = 0.5f;
        Until(() => Shown(Banner<BuyTime_Banner>()), 3);
        // This time the video is taken; once time runs again, the clock is cut to 0.5 s, and
        // running out a second time ends in a loss with no new offer.
        Run("call BuyTime_Banner OnWatchVideoToGetSteps");
        Until(() => Time.timeScale == 1f && TimeManager.instance.running, 6);
        TimeManager.instance.leftTime = 0.5f;
        Run("wait 1");
        Assert.Equal(GameManager.GameState.Lost, Gm.state);                 // no second offer
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, Saved.level);
    }

    // A lost level keeps the saved progress; the day level is played again, a rescue goes back to base (with no
    // survivor coming home), a gold level is played again.
    [Theory]
    [InlineData("call FinishLevelManager OnStartLevel", QuestType.COLLECT_ADN, WorldType.FOREST)]
    [InlineData("call MenuManager PlayRescueLevel 4", QuestType.RESCUE_FARMER, WorldType.BASE)]
    [InlineData("call FinishLevelManager PlayGoldLevel", QuestType.COLLECT_GOLD, WorldType.FOREST)]
    public void LosingKeepsTheProgressAndGoesWhereTheQuestTypeSays(string start, QuestType type, WorldType next)
    {
        // Each quest type is played on day 2, and the player's death causes the loss.
        BootReturning(2);
        Play(start);
        Assert.Equal(type, Gm.currentLvlType);
        CrossyController.instance.OnDied();
        Until(() => Finish.tapToContinueText.gameObject.activeSelf, 5);
        Assert.Equal(GameManager.GameState.Lost, Gm.state);
        PlayerLevel saved = Saved;
        Assert.Equal(2, saved.level);
        Assert.Equal(0, saved.goldLevel + saved.rescueBlacksmithLevel + saved.rescueFarmerLevel + saved.rescueScientistLevel);

        Run("call FinishLevelManager TapToContinue", "wait 4");
        Assert.Equal(next, Gm.worldType);
        // A replayed forest level keeps the same quest type.
        if (next == WorldType.FOREST) Assert.Equal(type, Gm.currentLvlType);
        // Eight more seconds let any arrival at the base finish before the check that no active
        // survivor is shown.
        Run("wait 8");
        if (next == WorldType.BASE) Assert.Empty(UnityEngine.Object.FindObjectsOfType<SurvivorBehaviour>().Where(s => s.gameObject.activeInHierarchy));
    }
}
