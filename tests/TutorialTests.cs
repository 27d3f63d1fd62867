using System;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    static TutorialController Tc => TutorialController.instance;
    static int Action => Tc.currentStep.group._currentAction;
    static Block Player => CrossyController.instance.currentBlock;

    // Runs the frame loop (as `wait` does) until the condition holds or the time is spent.
    bool Until(Func<bool> done, float seconds)
    {
        // Polls in half-second waits. done() is checked once more after the loop, so a condition
        // met during the last wait still counts; 5 seconds means at most 10 waits.
        for (float t = 0; t < seconds && !done(); t += 0.5f) Run("wait 0.5");
        return done();
    }

    /// <summary>
    /// A tap that works prints nothing; any output fails the test.
    /// </summary>
    void Tap(Block b) => Assert.Equal("", Run("tap " + b.rowIndex + " " + b.columnIndex));
    void Tap(int x, int z) => Tap(WorldGenerator.instance.grid[x, z]);
    void Continue()                                                     // a tap on the message, once it is written
    {
        Assert.True(Until(() => Tc.messageBehaviour.isReady, 5));
        Run("call TutorialController OnClickContinue");
    }
    /// <summary>
    /// On failure, the message names the action expected and the one running (-1 when no step
    /// runs).
    /// </summary>
    void AtAction(int action, float seconds) => Assert.True(Until(() => Tc.currentStep != null && Action == action, seconds), "action " + action + ", running " + (Tc.currentStep != null ? Action : -1));

    [Fact]
    public void PlayingTheTutorialLevelThroughSavesStepOneAndTheNextBootGoesToTheBase()
    {
        Boot();
        Block[,] grid = WorldGenerator.instance.grid;
        // The level layout the steps rely on: a wall at [1,21] with a gap at [5,21], the box at
        // [1,16], 10 zombies, and the quest zombie at [6,16].
        Assert.Equal(BlockType.WALL, grid[1, 21].type);
        Assert.NotEqual(BlockType.WALL, grid[5, 21].type);
        Assert.IsType<SurprisePickUpBehaviour>(((Action_Block)grid[1, 16].bHelper).actionItem);
        Assert.Equal(10, ZombiesManager.instance.zombies_in_scene.Count);
        Assert.Equal(grid[6, 16], ZombiesManager.instance.zombies_for_quest[0].currentBlock);

        AtAction(1, 8);                                                // the helicopter brought the player: welcome
        Continue();
        Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("tuto_bienvenida"), Tc.messageBehaviour.messageDescription.text);
        AtAction(2, 3);                                                // walk north
        Tap(3, 11);
        AtAction(3, 8);                                                // open the house's door
        Tap(3, 14);
        AtAction(4, 8);                                                // the box, highlighted; nothing else answers a tap
        Assert.True(Until(() => Tc.boxItem.activeSelf && Tc.hand.activeSelf, 2));
        Block before = Player;
        // A tap on a block that is not highlighted must leave the player where they were.
        Tap(3, 12);
        Run("wait 1");
        Assert.Equal(before, Player);
        Tap(1, 16);
        AtAction(5, 8);                                                // its weapon
        Assert.True(Until(() => Tc.weaponItem.activeSelf, 5));
        Tap(1, 16);
        AtAction(6, 8);
        // Opening the box selects weapon 5.
        Assert.True(Until(() => CrossyController.instance.selectedWeapon.weaponID == 5, 5));
        AtAction(7, 6);                                                // kill the quest zombie from out of its sight
        // Checkpoint 1 is saved by the time of action 7, and checkpoint 2 by action 11.
        Assert.Equal(1, Tc.tutorialPlayerData.checkpoint);
        Tap(3, 13);
        // The player reaches [3,13] before the attacking tap is made from [5,13].
        Assert.True(Until(() => Player == grid[3, 13], 6));
        Tap(5, 13);
        AtAction(8, 10);                                               // its DNA, highlighted
        Assert.True(Until(() => Tc.adnItem.activeSelf, 2));
        Tap(Tc.tutorialADNBlock);
        AtAction(10, 8);                                               // the mission widget
        Assert.Equal(1, GameManager.instance.adnAmount);
        Assert.NotNull(Tc.highlightedUIItem);
        Continue();
        AtAction(11, 3);
        Assert.Equal(2, Tc.tutorialPlayerData.checkpoint);
        Tap(5, 21);                                                    // through the gap of the wall
        AtAction(13, 12);                                              // after the camera showed the trap door
        Tap(WorldGenerator.instance.trapDoorBlock);
        Assert.True(Until(() => Tc.currentStep == null, 20));
        Assert.Equal(GameManager.GameState.Completed, GameManager.instance.state);
        // The tutorial save stores step as a quoted string; 1 means the tutorial level is done.
        Assert.Contains("\"step\":\"1\"", PlayerPrefs.GetString("tutorial"));

        Boot();
        Assert.Equal(WorldType.BASE, GameManager.instance.worldType);
        // With step 1 saved, the next boot opens the base and runs step 1.
        Assert.True(Until(() => Tc.currentStep != null && Tc.currentStep.stepID == 1, 3));
    }

    // Resumed from the last checkpoint, the messages tapped before it are skipped but the level's events run again;
    // seen by the quest zombie before it is killed, the tutorial level is lost and starts again from that checkpoint.
    [Fact]
    public void ResumedFromACheckpointThenSeenByTheQuestZombieTheTutorialStartsAgain()
    {
        Boot();
        // Only the checkpoint is saved; the next boot resumes from it.
        Tc.tutorialPlayerData.checkpoint = 2;
        Tc.SaveTutorialData();
        Boot();
        // Action 1, the welcome, comes before checkpoint 2 and is skipped.
        AtAction(2, 8);                                                // no welcome to tap
        Tap(3, 11);
        AtAction(3, 8);
        Tap(3, 14);
        AtAction(4, 8);
        Tap(1, 16);
        AtAction(5, 8);
        Assert.True(Until(() => Tc.weaponItem.activeSelf, 5));
        Tap(1, 16);
        AtAction(7, 12);
        Assert.Equal(AreaBehaviour.AreaState.Enabled, CrossyController.instance.mAreaRenderer.state);   // automatic attack on
        Tap(6, 14);                                                    // beside the zombie: it sees the player
        Assert.True(Until(() => GameManager.instance.state == GameManager.GameState.Lost, 8));
        Assert.True(Until(() => GameManager.instance.state == GameManager.GameState.Playing, 12));
        Assert.Equal(WorldType.TUTORIAL, GameManager.instance.worldType);
        // The level was built again: the house's door is a closed bunker door once more.
        Assert.Equal(BlockType.BUNKER_DOOR, WorldGenerator.instance.grid[3, 14].type);
        Assert.Equal(0, Tc.tutorialPlayerData.step);
        // Losing resets the step to 0 but keeps the checkpoint, so play starts again at action 2.
        Assert.Equal(2, Tc.tutorialPlayerData.checkpoint);
        AtAction(2, 3);
    }

    // The blacksmith's step, run over the base's step, ends with no step running while the tutorial is still on:
    // a day level played next takes the player's taps.
    [Fact]
    public void WithNoStepRunningADayLevelTakesTaps()
    {
        Boot();
        // Step 1 saved: the next boot goes to the base and runs the blacksmith's step.
        Tc.tutorialPlayerData.step = 1;
        Tc.SaveTutorialData();
        Boot();
        Run("wait 6", "call MenuManager OnClickPreviousWindow", "wait 2");     // the blacksmith's step
        Continue();
        Assert.True(Until(() => Tc.currentStep == null, 3));
        Run("call FinishLevelManager OnStartLevel", "wait 4", "call StartLevelManager OnStartLevel");
        Assert.True(Until(() => GameManager.instance.state == GameManager.GameState.Playing, 15));
        // The grid is indexed [row, column]; this is the block in the next column beside the
        // player.
        Block to = WorldGenerator.instance.grid[Player.rowIndex, Player.columnIndex + 1];
        Tap(to);
        Assert.True(Until(() => Player == to, 3));
    }

    // Back in the base from day 4 won: the unlock step points at the farm, then at a rescue, which starts one.
    [Fact]
    public void ReachingDayFiveRunsTheUnlockStepThroughTheFarmToARescue()
    {
        Boot();
        Tc.tutorialPlayerData.step = 2;
        Tc.SaveTutorialData();
        Boot();
        // Before the scene loads, the state is set to what a won day level leaves behind, with
        // level 5.
        GameManager.instance.lastResult = LevelResult.WIN;
        GameManager.instance.currentLvlType = QuestType.COLLECT_ADN;
        PlayerProperties.instance.playerData.levelData.level = 5;
        SceneLoader.instance.LoadScene(1);
        // The UNLOCK step is chosen while the scene loads, before any frame runs.
        Assert.Equal(TutorialStepType.UNLOCK, Tc.currentStep.stepType);
        Run("wait 6");                                                 // the helicopter lands in the base
        AtAction(0, 1);
        Continue();
        AtAction(1, 3);                                                // the farm's button, highlighted with the hand
        Assert.True(Until(() => Tc.hand.activeSelf && Tc.highlightedUIItem != null, 2));
        Run("call MenuManager OnClickNextWindow");
        AtAction(2, 3);
        // The next window from the farm's is the gifts window.
        Assert.Equal(UIState.GIFTS, MenuManager.instance.GetCurrentWindow().mWindow.windowType);
        Run("call MenuManager PlayRescueLevel " + (int)QuestType.RESCUE_FARMER);
        // Starting the rescue ends the step.
        Assert.True(Until(() => Tc.currentStep == null, 3));
        Assert.Equal(QuestType.RESCUE_FARMER, GameManager.instance.currentLvlType);
    }
}
