/*
 * Makes a weighted random choice of an index, used to pick obstacle, detail and mountain
 * priorities with weights 70, 25 and 5.
 */
using System;
using UnityEngine;

public static class MathUtilities
{
    public static System.Random random = new System.Random();

    //choose index of probs from probability
    public static int Choose(int[] probs)
    {
        int total = 0;

        foreach (int elem in probs)
        {
            total += elem;
        }

        // r is uniform in [0, total), and subtracting each weight walks the cumulative sums: with
        // weights 70, 25, 5 and r = 80, index 0 is skipped (r becomes 10) and 1 is returned.
        double r = random.NextDouble() * total;
        for (int i = 0; i < probs.Length; i++)
        {
            if (r < probs[i])
            {
                return i;
            }

            r -= probs[i];
        }

        // Falls back to the last index if r never drops below a weight.
        return probs.Length - 1;
    }

    public static WorldObstaclePriority GetObstaclePriority()
    {
        int[] prob = new int[] { 70, 25, 5 };
        int result = Choose(prob);
        return (WorldObstaclePriority)result;
    }

    public static WorldDetailPriority GetDetailPriority()
    {
        int[] prob = new int[] { 70, 25, 5 };
        int result = Choose(prob);
        return (WorldDetailPriority)result;
    }

    public static WorldMountainPriority GetMountainPriority()
    {
        int[] prob = new int[] { 70, 25, 5 };
        int result = Choose(prob);
        return (WorldMountainPriority)result;
    }
}
