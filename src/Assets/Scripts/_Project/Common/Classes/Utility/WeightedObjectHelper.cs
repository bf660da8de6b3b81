using System.Collections.Generic;

public static class WeightedObjectHelper
{
    /// <summary>
    /// Picks an entry with a chance proportional to its Weight (entries with weight 0 or less are never picked).
    /// Returns default(T) when the list is empty or no entry has a positive weight.
    /// </summary>
    public static T get_random_weighted_entry<T>(this List<T> list) where T : IWeightedObject
    {
        float total_weight = 0f;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].Weight > 0f)
            {
                total_weight += list[i].Weight;
            }
        }

        if (total_weight <= 0f)
        {
            return default(T);
        }

        float pick = UnityEngine.Random.Range(0f, total_weight);
        T last_positive = default(T);
        for (int i = 0; i < list.Count; ++i)
        {
            float weight = list[i].Weight;
            if (weight <= 0f)
            {
                continue;
            }

            if (pick < weight)
            {
                return list[i];
            }

            pick -= weight;
            last_positive = list[i];
        }

        // pick == total_weight (Range's upper bound is inclusive for floats)
        return last_positive;
    }
}
