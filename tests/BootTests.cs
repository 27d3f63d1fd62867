/*
 * Checks how the game starts for a new player and for one with saved tutorial progress, using the
 * shared GameTest session through Boot and text commands passed to Run. The second test saves a
 * tutorial step and boots again so that step is read back. It then steps through the base tutorial
 * with timed waits and continue calls, and checks that the blacksmith window's tutorial runs once.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    static TutorialController Tc => TutorialController.instance;

    [Fact]
    public void NewPlayerBootsIntoTheTutorialLevel()
    {
        Boot();
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(WorldType.TUTORIAL, GameManager.instance.worldType);
        // An 8 by 35 grid is the tutorial level; the base checked in the next test has 9 rows.
        Assert.Equal(8, WorldGenerator.instance.grid.GetLength(0));
        Assert.Equal(35, WorldGenerator.instance.grid.GetLength(1));
        Assert.True(Tc.tutorial_enabled);
        Assert.Equal(0, Tc.currentStep.stepID);
        Assert.Equal(0, PlayerProperties.instance.playerData.level);
        Assert.True(SettingsManager.instance.soundEnabled && SettingsManager.instance.musicEnabled);
        // the first boot wrote the new player's progress and tutorial state
        Assert.True(PlayerPrefs.HasKey("player") && PlayerPrefs.HasKey("tutorial"));
    }

    // A player who finished the tutorial level: the base, its tutorial step, then one menu step per window shown.
    [Fact]
    public void StepOneBootsIntoTheBaseAndRunsTheBaseAndMenuTutorials()
    {
        Boot();
        Tc.tutorialPlayerData.step = 1;
        // The second Boot reads the tutorial state from the prefs file, so the step has to be
        // saved before it.
        Tc.SaveTutorialData();
        Boot();
        Assert.Equal(WorldType.BASE, GameManager.instance.worldType);
        Assert.Equal(9, WorldGenerator.instance.grid.GetLength(0));
        Assert.Equal(1, Tc.currentStep.stepID);
        // Two rounds of waiting and pressing continue finish the base tutorial; after that the
        // saved step reads 2.
        for (int i = 0; i < 2; i++)
        {
            Run("wait 4");
            Run("call TutorialController OnClickContinue");
        }
        Run("wait 1");
        Assert.Null(Tc.currentStep);
        Assert.False(Tc.tutorial_enabled);
        Assert.Contains("\"step\":\"2\"", PlayerPrefs.GetString("tutorial"));

        Run("call MenuManager OnClickPreviousWindow");                 // the blacksmith's window
        Assert.Equal(UIState.MARKET, MenuManager.instance.GetCurrentWindow().mWindow.windowType);
        Assert.Equal(100, Tc.currentStep.stepID);
        Run("wait 3");
        Run("call TutorialController OnClickContinue");
        Run("wait 1");
        Assert.Null(Tc.currentStep);
        Assert.False(Tc.tutorialPlayerData.tutorial_herreria_enabled);
        Assert.Contains("\"tutorial_herreria\":\"False\"", PlayerPrefs.GetString("tutorial"));

        // Leaving the market and coming back must not start the blacksmith tutorial again.
        Run("call MenuManager OnClickNextWindow", "wait 1", "call MenuManager OnClickPreviousWindow");
        Assert.Null(Tc.currentStep);                                     // shown once only
    }
}
