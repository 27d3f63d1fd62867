/*
 * Stores the player stat definitions; GetStat returns the first stat of the given PlayerStat type,
 * or null. GenerateLevels replaces every stat's levels list with six new PlayerStatLevel entries
 * numbered 0 to 5 and discards the old ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStatsContainer : ScriptableObject 
{
    public List<PlayerStatData> stats;

    public PlayerStatData GetStat(PlayerStat type)
    {
        return stats.Find(s => s.statType == type);
    }

    [ContextMenu("GenerateLevels")]
    public void GenerateLevels()
    {
        int maxLevel = 6;

        foreach (var stat in stats)
        {
            stat.levels = new List<PlayerStatLevel>();

            for (int i = 0; i < maxLevel; i++)
            {
                stat.levels.Add(new PlayerStatLevel(i));
            }
        }
    }
}
