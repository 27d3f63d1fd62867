/*
 * Holds the experience table for levels. GenerateLevels rebuilds it as levels 0..99, each needing
 * round(50 * i^1.4) XP: 0, 50, then 132 for level 2. GetLevel indexes the list directly, so a
 * number outside it throws.
 */
using UnityEngine;
using System.Collections.Generic;


public class LevelDataContainer : ScriptableObject
{

    public List<LevelData> levels;

    [ContextMenu("GenerateLevels")]
    public void GenerateLevels()
    {
        levels = new List<LevelData>();
        int maxLV = 100;

        for (int i = 0; i < maxLV; i++)
        {
            int requiredXP = Mathf.RoundToInt(50 * Mathf.Pow(i, 1.4f));
            levels.Add(new LevelData(i, requiredXP));
        }
    }

    public LevelData GetLevel(int level)
    {
        return levels[level];
    }
}
