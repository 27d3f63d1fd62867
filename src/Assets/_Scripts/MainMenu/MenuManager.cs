/*
 * Drives the main menu: it keeps the base grid, shows one window at a time, starts rescue levels
 * and enables base graphics by progress. Initialize hides every window except the current one,
 * then shows that one. Next and previous move the index but ignore steps past either end.
 * EnableNeededGraphics maps each entry's window to a quest type and shows as many objects and
 * icons as that quest's level.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;

    public Block[,] grid;

    public List<MenuWindow> menu_windows;
    public int window_index;

    public Transform helicopterPosition;

    public List<MenuGraphicsByLevel> graphicsByLevel;

    private void Awake()
    {
        instance = this;
    }

    //The base's blocks, on the menu world size
    public void InitGrid()
    {
        // After this call, grid refers to the generator's own array.
        WorldGenerator.instance.GenerateGrid();
        grid = WorldGenerator.instance.grid;
    }

    public void Initialize()
    {
        for (int i = 0; i < menu_windows.Count; i++)
        {
            if (i != window_index)
            {
                menu_windows[i].mWindow.OnHideWindow();
            }
        }
        GetCurrentWindow().mWindow.OnShowWindow();
    }

    public MenuWindow GetCurrentWindow()
    {
        return menu_windows[window_index];
    }

    public void OnClickNextWindow()
    {
        ChangeWindow(window_index + 1);
    }

    public void OnClickPreviousWindow()
    {
        ChangeWindow(window_index - 1);
    }

    private void ChangeWindow(int index)
    {
        // Out-of-range indices are ignored, so next on the last window and previous on the first
        // window do nothing.
        if (index < 0 || index >= menu_windows.Count)
        {
            return;
        }

        GetCurrentWindow().mWindow.OnHideWindow();
        window_index = index;
        GetCurrentWindow().mWindow.OnShowWindow();
    }

    //Rescue levels start from the base like FinishLevelManager.PlayGoldLevel starts a gold level
    public void PlayRescueLevel(QuestType type)
    {
        TutorialController.instance.OnClickRescue();

        // Sets the level type and forest world before the load, so they are in place when scene 1
        // loads.
        GameManager.instance.currentLvlType = type;
        GameManager.instance.worldType = WorldType.FOREST;

        UIController.instance.HideAllEnabledUI();

        // Loads scene 1 with a 0.3 second fade and a 0.3 second hold.
        SceneLoader.instance.LoadScene(1, 0.3f, 0.3f);
    }

    //Graphics of each part of the base, one more for every level it has reached
    public void EnableNeededGraphics()
    {
        foreach (MenuGraphicsByLevel g in graphicsByLevel)
        {
            int level = PlayerProperties.instance.playerData.levelData.GetLevelForType(GetQuestTypeForWindow(g.state));

            for (int i = 0; i < g.objects.Length; i++)
            {
                // Level 2 turns on the objects and icons at indices 0 and 1 and hides the rest.
                g.objects[i].gameObject.SetActive(i < level);
            }

            for (int i = 0; i < g.icons.Length; i++)
            {
                g.icons[i].gameObject.SetActive(i < level);
            }
        }
    }

    private QuestType GetQuestTypeForWindow(UIState state)
    {
        switch (state)
        {
            case UIState.MARKET:
                return QuestType.RESCUE_BLACKSMITH;
            case UIState.GIFTS:
                return QuestType.RESCUE_FARMER;
            case UIState.LABORATORY:
                return QuestType.RESCUE_SCIENTIST;
            // Any other window uses the COLLECT_ADN level.
            default:
                return QuestType.COLLECT_ADN;
        }
    }
}
