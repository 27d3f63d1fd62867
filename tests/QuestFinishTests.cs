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
    protected static PlayerLevel Progress => PlayerProperties.instance.playerData.levelData;

    protected void BootReturning(int day = 1)
    {
        Boot();
        TutorialController.instance.tutorialPlayerData = new PlayerTutorialData { step = 2, tutorial_herreria_enabled = false,
            tutorial_helipuerto_enabled = false, tutorial_granja_enabled = false, tutorial_laboratorio_enabled = false };
        TutorialController.instance.SaveTutorialData();
        Progress.level = day;
        PlayerProperties.instance.SavePlayerData();
        Boot();
    }

    // what the base's button does, then the start window's play button; returns once the helicopter has left the player
    protected void Play(string startCall)
    {
        Run("wait 1", startCall, "wait 4", "call StartLevelManager OnStartLevel");
        Until(() => Gm.state == GameManager.GameState.Playing, 15);
    }

    protected void Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.25f) Run("wait 0.25");
        Assert.True(done(), "not reached in " + seconds + " s");
    }

    protected string Tap(Block b) => Run("tap " + b.rowIndex + " " + b.columnIndex);

    protected static bool Shown(Component c) => c != null && c.gameObject.activeInHierarchy;
    protected static bool Shown(GameObject g) => g != null && g.activeInHierarchy;

    // the saved progress as the next boot reads it
    protected static PlayerLevel Saved => new PlayerLevel(JSON.Parse(PlayerPrefs.GetString("player"))["level"]);
}

public class QuestFinishTests : LevelTest
{
    static FinishLevelManager Finish => FinishLevelManager.instance;

    [Fact]
    public void DayLevelDnaCounterTrapDoorWinSavesTheDayAndGoesBackToBase()
    {
        BootReturning(1);
        Play("call FinishLevelManager OnStartLevel");
        int quest = WorldGenerator.instance.currentLevel.quest_zombie_amount;
        Assert.Equal("0/" + quest, UIController.instance.currentQuestInfoTxt.text);

        // the quest zombies fall (combat is job 7) and their DNA is picked up where they fell
        foreach (ZombieBehaviour z in ZombiesManager.instance.zombies_for_quest.ToList()) z.OnDied();
        Run("wait 1");
        ADNPickUpBehaviour[] dna = UnityEngine.Object.FindObjectsOfType<ADNPickUpBehaviour>();
        Assert.Equal(quest, dna.Length);
        foreach (ADNPickUpBehaviour d in dna) d.OnStartAction();
        Run("wait 2");
        Assert.Equal(quest, Gm.adnAmount);
        Assert.Equal(quest + "/" + quest, UIController.instance.currentQuestInfoTxt.text);

        Tap(WorldGenerator.instance.trapDoorBlock);
        Until(() => Gm.state == GameManager.GameState.Completed, 20);
        Until(() => Finish.tapToContinueText.gameObject.activeSelf, 8);
        Assert.True(Shown(Finish.completedText) && Shown(Finish.playerStatsBanner));
        Assert.Equal(LevelResult.WIN, Finish.result);
        Assert.Equal(2, Saved.level);
        Assert.Equal(0, Saved.goldLevel + Saved.rescueBlacksmithLevel + Saved.rescueFarmerLevel + Saved.rescueScientistLevel);

        Run("call FinishLevelManager TapToContinue", "wait 3");
        Assert.Equal(WorldType.BASE, Gm.worldType);
        Assert.Equal(9, WorldGenerator.instance.grid.GetLength(0));
        Assert.Equal("2/40", UIController.instance.currentDayTxt.text);
    }
}
