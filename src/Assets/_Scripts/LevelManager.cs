/*
 * Picks the level definition for the current quest type from lists configured in the inspector,
 * using the player's saved progress. A singleton, assigned in Awake and kept across scene loads,
 * holds one GameLevelTypeData per quest type. GetLevelData reads the current type from GameManager
 * and the saved level from PlayerProperties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    [SerializeField]
    public List<GameLevelTypeData> levelModes;

    private void Awake()
    {
        // Whichever instance runs Awake last becomes the shared instance.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public GameLevelData GetLevelData()
    {
        QuestType type = GameManager.instance.currentLvlType;
        // data is null when no entry has this quest type.
        GameLevelTypeData data = levelModes.Find(lm => lm.type == type);

        if (type == QuestType.ELIMINATE)
        {
            // The saved level is clamped to 0..Count-1 and then matched against each entry's level
            // field, not its index. For example, a saved 7 with 5 levels becomes 4, and Find
            // returns null if no entry has level 4.
            int level = Mathf.Clamp(PlayerProperties.instance.playerData.levelData.GetLevelForType(type), 0, data.levels.Count - 1);

            return data.levels.Find(l => l.level == level);
        }

        else if (type == QuestType.RESCUE_BLACKSMITH)
        {
            // The rescue types index by list position without clamping.
            return data.levels[PlayerProperties.instance.playerData.levelData.rescueBlacksmithLevel];
        }

        else if (type == QuestType.RESCUE_FARMER)
        {
            return data.levels[PlayerProperties.instance.playerData.levelData.rescueFarmerLevel];
        }

        else if (type == QuestType.RESCUE_SCIENTIST)
        {
            return data.levels[PlayerProperties.instance.playerData.levelData.rescueScientistLevel];

        }

        else if (type == QuestType.COLLECT_GOLD)
        {
            int level = Mathf.Clamp(PlayerProperties.instance.playerData.levelData.GetLevelForType(type), 0, data.levels.Count - 1);

            return data.levels.Find(l => l.level == level);
        }

        // Quest types without a branch return null.
        return null;
    }

}

[Serializable]
public class GameLevelTypeData
{
    public QuestType type;
    public List<GameLevelData> levels;
}

[Serializable]
public class WeaponEffectReference
{
    public int weaponID;
    public GameObject effect;
}
