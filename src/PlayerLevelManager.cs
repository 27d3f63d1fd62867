/*
 * Keeps one instance that persists across scene loads and serves level and stat data from two
 * assigned containers. A later copy destroys itself on Awake.
 */
using UnityEngine;

public class PlayerLevelManager : MonoBehaviour {

	public static PlayerLevelManager instance;

	public LevelDataContainer levelsContainer;
	public PlayerStatsContainer statsContainer;

	void Awake ()
	{
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public LevelData GetLevelData (int level)
	{
		// Clamps the index, so asking for level 9 with five entries passes 4.
		return levelsContainer.GetLevel (Mathf.Clamp (level, 0, levelsContainer.levels.Count - 1));
	}

	public PlayerStatData GetStatData (PlayerStat type)
	{
		return statsContainer.GetStat (type);
	}

    public PlayerStatLevel GetStatLevel (PlayerStatData data, int lvl)
    {
        return data.levels[lvl];
    }
}

[System.Serializable]
public class LevelData {

    public int level;
    public int expRequired;

    public LevelData (int l, int exp)
    {
        level = l;
        expRequired = exp;
    }

}
