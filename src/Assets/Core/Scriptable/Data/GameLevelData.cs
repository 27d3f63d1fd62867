/*
 * Describes one game level as a ScriptableObject: its number and type, grid size, time limit,
 * start and heliport placement, allowed bunker types, coin and life box counts, and the weapon and
 * zombie lists. The read-only properties sum totals over the weapons and zombies lists each time
 * they are read. They skip entries with no data wherever a data field is needed. CalculateData,
 * run from the inspector's context menu, overwrites width, height and timeAvailable from level and
 * levelType, so hand-typed values for those fields are lost when it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameLevelData : ScriptableObject
{
    public int level;

    public LevelType levelType;

    [Header("Tamaño del nivel")]
    public int width;

    public int height;

    public int timeAvailable;

    public StartPosition startPosition;

    public HeliportPosition heliportPosition;

    public int minHeliportWidth;

    public int maxHeliportWidth;

    public int minHeliportHeight;

    public int maxHeliportHeight;


    //Zonas
    [BitMask(typeof(BunkerType))]
    public BunkerType bunkerTypesAvailable;

    //Monedas
    //Total de monedas sueltas que aparecerán en el nivel
    public int coinTotalAmount;

    //Total de cajas de monedas en el nivel
    public int coinBoxAmount;

    //Total de cajas de vida en el nivel
    public int lifeBoxAmount;

    /// <summary>
    /// Grows by 15 per level: level 4 gives 4 * 15 + 1 = 61 coins.
    /// </summary>
    public int questCoinReward
    {
        get
        {
            return level * 15 + 1;
        }
    }

    //Total por armas
    public int weapons_forceAmount
    {
        get
        {
            int amount = 0;

            // Each entry adds its weapon's force times useAmount; entries with no WeaponData add
            // nothing.
            foreach (var w in weapons)
            {
                if (w.data != null)
                {
                    amount += w.data.force * w.useAmount;
                }
                
            }

            return amount;
        }
    }

    public int weapons_armorAmount
    {
        get
        {
            int amount = 0;

            // Adds each entry's armor once, without multiplying by useAmount.
            foreach (var w in weapons)
            {
                if (w.data != null)
                {
                    amount += w.data.armor;
                }
                
            }

            return amount;
        }
    }

    public List<LevelEditorWeapon> weapons;


    public int quest_zombie_amount
    {
        get
        {

            int amount = 0;

            // Sums questAmount over all entries, including those with no ZombieData.
            foreach (var z in zombies)
            {
                amount += z.questAmount;
            }

            return amount;
        }
    }

    public int zombie_amount
    {
        get
        {

            int amount = 0;

            // Sums amount over all entries, including those with no ZombieData, unlike
            // zombies_hpAmount.
            foreach (var z in zombies)
            {
                amount += z.amount;
            }

            return amount;
        }
    }

    //Total de los puntos de vida de todos los zombies
    public int zombies_hpAmount
    {
        get
        {
            int amount = 0;

            foreach (var z in zombies)
            {
                // Entries without ZombieData are skipped; the others add life times amount, e.g.
                // life 20 with amount 3 adds 60.
                if (z.data != null)
                {
                    amount += z.data.life * z.amount;
                }

            }

            return amount;
        }
    }

    public List<LevelEditorZombie> zombies;

    public int minDistanceToStartPoint;

    /// <summary>
    /// Level 4 gives width round(0.48 + 7) = 7 and height round(3 + 16) = 19. Since 4^1.3 is about
    /// 6.06, timeAvailable is 36 for POINTS or RESCUE and 46 for any other type.
    /// </summary>
    [ContextMenu("CalculateData")]
    public void CalculateData()
    {
        //Calculate grid
        width = Mathf.RoundToInt(level * 0.12f + 7);
        // Mathf.RoundToInt sends a .5 result to the even integer, so level 10 gives height
        // round(23.5) = 24.
        height = Mathf.RoundToInt(level * 0.75f + 16);

        // POINTS and RESCUE levels get a base of 30 seconds, 10 fewer than every other level type.
        if (levelType == LevelType.POINTS || levelType == LevelType.RESCUE)
        {
            timeAvailable = Mathf.RoundToInt(Mathf.Pow(level, 1.3f) + 30);
        } else
        {
            timeAvailable = Mathf.RoundToInt(Mathf.Pow(level, 1.3f) + 40);
        }
    }
}


/// <summary>
/// Serializable entry of GameLevelData's weapons list; useAmount scales the weapon's force in
/// weapons_forceAmount.
/// </summary>
[System.Serializable]
public class LevelEditorWeapon
{
    public WeaponData data;
    public int useAmount;

    public LevelEditorWeapon()
    {
        data = null;
        useAmount = 0;
    }
}



/// <summary>
/// Serializable entry of GameLevelData's zombies list: amount feeds zombie_amount and
/// zombies_hpAmount, and questAmount feeds quest_zombie_amount.
/// </summary>
[System.Serializable]
public class LevelEditorZombie
{
    public ZombieData data;
    public int amount;
    public int questAmount;

    public LevelEditorZombie()
    {
        data = null;
        amount = 0;
    }
}
