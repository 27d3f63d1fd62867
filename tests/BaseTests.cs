// Job 3 (the base of a returning player) and the rules of its windows' navigation and of a rescued survivor's arrival.
using System.Linq;
using UnityEngine;
using Xunit;

// A returning player: the tutorial passed, `days` day levels completed through the game's own progress code, saved; then a reboot.
public abstract class ReturningPlayerTest : GameTest
{
    protected void BootReturning(int days, int gold = 0, System.Action<PlayerData> more = null)
    {
        // The first boot creates the saved player that the data below is written into.
        Boot();
        TutorialController tc = TutorialController.instance;
        // The step is one past the last tutorial step and every building tutorial is off, so no
        // tutorial interrupts the test.
        tc.tutorialPlayerData = new PlayerTutorialData { step = tc.tutorialData.tutorialSteps.Last().stepID + 1, tutorial_herreria_enabled = false,
            tutorial_helipuerto_enabled = false, tutorial_granja_enabled = false, tutorial_laboratorio_enabled = false };
        tc.SaveTutorialData();
        // This is set before the loop so that each completion counts as an ADN day.
        GameManager.instance.currentLvlType = QuestType.COLLECT_ADN;
        for (int i = 0; i < days; i++) PlayerProperties.instance.OnCompleteLevel();
        // The gold is set after the completions, so their rewards do not change it.
        PlayerProperties.instance.playerData.currency = gold;
        more?.Invoke(PlayerProperties.instance.playerData);
        PlayerProperties.instance.SavePlayerData();
        // The second boot starts from the saved data. The wait lets the base build.
        Boot();
        Run("wait 1");
    }

    protected static Block Grid(int x, int z) => WorldGenerator.instance.grid[x, z];
    protected static MenuManager Menu => MenuManager.instance;
    protected static bool Open(int window) => Menu.menu_windows[window].mWindow.window.activeSelf;
}

public class BaseTests : ReturningPlayerTest
{
    [Fact]
    public void BaseBuildsItsMenusHelicopterBringsThePlayerToTheMenuPosition()
    {
        BootReturning(3);
        Assert.Equal(WorldType.BASE, GameManager.instance.worldType);
        Assert.Equal(GameManager.GameState.Menu, GameManager.instance.state);
        // The base grid is 9 by 56.
        Assert.Equal(new[] { 9, 56 }, new[] { Menu.grid.GetLength(0), Menu.grid.GetLength(1) });
        // Only window 1 is shown after boot.
        Assert.Equal(new[] { false, true, false, false }, Enumerable.Range(0, 4).Select(Open));

        // After 2.5 s the helicopter waits at the menu position and the player is not yet on a
        // block.
        Run("wait 2.5");
        GameObject heli = StartLevelManager.instance.helicopterParent;
        Assert.True(heli.activeSelf);
        Assert.Equal(Menu.helicopterPosition.position, heli.transform.position);
        Assert.Null(CrossyController.instance.currentBlock);            // still in the helicopter

        // After 8 s more the player has landed on (4, 21).
        Run("wait 8");
        Assert.Same(Grid(4, 21), CrossyController.instance.currentBlock);
        Assert.Equal(CharacterState.None, CrossyController.instance.mState);

        Run("call MenuManager OnClickNextWindow", "wait 0.5");
        Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(Open));
        Assert.Equal(Menu.menu_windows[2].camPosition, Camera.main.transform.position);
    }

    // Buttons and swipes stop at the first and last windows; a short swipe springs back to the window shown.
    [Fact]
    public void WindowNavigationStopsAtBothEnds()
    {
        BootReturning(1);
        Run("call MenuManager OnClickPreviousWindow", "call MenuManager OnClickPreviousWindow", "wait 0.5");
        Assert.Equal(0, Menu.window_index);
        Assert.Equal(new[] { true, false, false, false }, Enumerable.Range(0, 4).Select(Open));

        Swipe(0.06f);                                                   // up: towards the previous window, there is none
        Assert.Equal(0, Menu.window_index);
        Assert.Equal(Menu.menu_windows[0].camPosition, Camera.main.transform.position);

        Swipe(-0.06f);                                                  // down: the next window
        Assert.Equal(1, Menu.window_index);
        Assert.True(Open(1));
        Swipe(-0.01f);                                                  // too short: stays
        Assert.Equal(1, Menu.window_index);
        Assert.Equal(Menu.menu_windows[1].camPosition, Camera.main.transform.position);

        Run("call MenuManager OnClickNextWindow", "call MenuManager OnClickNextWindow", "call MenuManager OnClickNextWindow", "wait 0.5");
        Assert.Equal(3, Menu.window_index);
        Swipe(-0.06f);
        Assert.Equal(3, Menu.window_index);
        Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(0, 4).Select(Open));
        Assert.Equal(Menu.menu_windows[3].camPosition, Camera.main.transform.position);
    }

    // A finger on the base's background: down, two moves of dy (viewport), up; then the camera settles.
    static void Swipe(float dy)
    {
        CameraBehaviour cam = CameraBehaviour.instance;
        // Every swipe starts at the centre of the screen.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        cam.ButtonDownMenu();
        for (int i = 1; i <= 2; i++)
        {
            // With dy 0.06 the finger is at 0.56 and then 0.62 of the height. With dy 0.01 it
            // reaches only 0.52, which is too short to change window.
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height * (0.5f + dy * i), 0);
            cam.OnDragMenu();
        }
        cam.ButtonUpMenu();
        // The camera gets 0.5 s to settle on a window.
        EngineHost.Run(0.5f);
    }

    // After a won rescue the player waits in place until the rescued survivor, shown at the last rescue level, has walked to its house.
    [Fact]
    public void RescuedSurvivorWalksToItsPlaceWhileThePlayerWaits()
    {
        BootReturning(5);
        // The rescue is marked done and the last level is a won rescue, so returning to the menu
        // plays the survivor's arrival.
        PlayerProperties.instance.playerData.levelData.OnCompleteLevel(QuestType.RESCUE_FARMER);
        GameManager.instance.currentLvlType = GameManager.instance.lastLevelType = QuestType.RESCUE_FARMER;
        GameManager.instance.lastResult = LevelResult.WIN;
        Run("call FinishLevelManager OnBackToMenu", "wait 8");

        SurvivorBehaviour s = Object.FindObjectsOfType<SurvivorBehaviour>().Single();
        Assert.Same(GameData.Survivors[1].survivorMesh[0], s.survivorGraphics.GetComponent<MeshFilter>().sharedMesh);
        // The player stays at (3, 17) until the survivor arrives, then moves to (4, 21).
        Assert.Same(Grid(3, 17), CrossyController.instance.currentBlock);  // still waiting for it
        Run("wait 8");
        Assert.Same(Grid(4, 31), s.currentBlock);
        Assert.Same(Grid(4, 21), CrossyController.instance.currentBlock);
        // The result is reset after the arrival, so it does not play again.
        Assert.Equal(LevelResult.NONE, GameManager.instance.lastResult);
    }
}
