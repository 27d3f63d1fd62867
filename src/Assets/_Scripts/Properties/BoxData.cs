/*
 * Configuration asset for a pickup box: GetAmountForLevel decides how many items a box of this
 * type gives for a level number and a level size. Coins grow linearly with the level, Life rolls a
 * percent chance taken from the drop priority tables, and None returns the table value directly,
 * both through AmountForLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable] public class PriorityByLevelSize
{
    public List<PriorityByMinMax> priorities;
}

[Serializable]
public class PriorityByMinMax
{
    public int min;
    public int max;
    public int amount;

    public bool Contains(int level)
    {
        // Both bounds are inclusive, so min 1 and max 5 match levels 1 through 5.
        return level >= min && level <= max;
    }
}

public class BoxData : ScriptableObject
{
    public PickUpType type;

    public GameObject prefab;

    public Mesh tapa;

    public List<PriorityByLevelSize> dropPriorities;

    public int AmountForLevel(int l, int lSize)
    {
        // dropPriorities is indexed by level size, and the first range that contains the level
        // wins; no match gives 0.
        PriorityByLevelSize sizePriorities = dropPriorities[lSize];

        foreach (PriorityByMinMax p in sizePriorities.priorities)
        {
            if (p.Contains(l))
            {
                return p.amount;
            }
        }

        return 0;
    }
    
    public int GetAmountForLevel(int l, int levelSize)
    {
        int amount = 0;

        int size_0percent = WorldGenerator.instance.worldSizes[0].PercentForLevel(l);
        int size_1percent = WorldGenerator.instance.worldSizes[1].PercentForLevel(l);
        int size_2percent = WorldGenerator.instance.worldSizes[2].PercentForLevel(l);
        
        if (type == PickUpType.Coins)
        {
            float percentageForSize = 0.02f;
            
            int min = 1;

            if (levelSize == 0)
            {
                percentageForSize = 0.01f;
                min = 1;
            }
            else if (levelSize == 1)
            {
                percentageForSize = 0.02f;
                min = 2;
            }
            
            if (levelSize == 2)
            {
                percentageForSize = 0.03f;
                min = 5;
            }
            
            // For example, level 40 at size 1 gives round(40 × 0.02 + 2) = round(2.8) = 3 coins.
            amount = Mathf.RoundToInt(((float)l * percentageForSize) + min);
        }
        else if (type == PickUpType.Life)
        {
            if (levelSize == 0)
            {
                amount = 0;
            }
            else
            {
                int random = AmountForLevel(l, levelSize);

                // Integer Random.Range(0, 100) yields 0 to 99, so a table value of 30 gives one
                // life about 30 percent of the time, and 0 never does.
                if (UnityEngine.Random.Range(0, 100) < random)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        else if (type == PickUpType.None)
        {
            amount = AmountForLevel(l, levelSize);
        }

        return amount;
    }
}
