/*
 * Weighted random index selection, used for obstacle and detail priorities with weights 70/25/5.
 */
using System;
using UnityEngine;


public static class MathUtilities
{
    public static System.Random random = new System.Random();

    public static int Choose(int[] probs)
    {
        int total = 0;
        foreach (int elem in probs)
        {
            total += elem;
        }
        // The scaled point is walked through the weights. For 70,25,5 a point of 80 passes 70,
        // leaves 10 < 25, and returns 1.
        double randomPoint = random.NextDouble() * total;
        for (int i = 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }
        // Reached when no weight exceeds the point, for example when all weights are zero.
        return probs.Length - 1;
    }

    public static ObstaclePriority GetObstaclePriority()
    {
        int[] probs = { 70, 25, 5 };
        return (ObstaclePriority)Choose(probs);
    }
    public static ObstaclePriority GetDetailPriority()
    {
        int[] probs = { 70, 25, 5 };
        return (ObstaclePriority)Choose(probs);
    }
}
