/*
 * Picks one entry at random, each with chance proportional to its positive Weight; null or
 * non-positive entries are never picked, and an empty list or zero total gives default.
 */
using System.Collections.Generic;

/// <summary> Weighted random pick over IWeightedObject entries (each entry's chance is its Weight over the total). </summary>
public static class WeightedObjectHelper
{
	public static T get_random_weighted_entry<T>(this IList<T> entries) where T : IWeightedObject
	{
		if (entries == null || entries.Count == 0)
		{
			return default(T);
		}

		float total_weight = 0.0f;
		for (int i = 0; i < entries.Count; ++i)
		{
			if (entries[i] != null && entries[i].Weight > 0.0f)
			{
				total_weight += entries[i].Weight;
			}
		}

		if (total_weight <= 0.0f)
		{
			return default(T);
		}

		float pick = UnityEngine.Random.Range(0.0f, total_weight);
		T last_weighted = default(T);
		for (int i = 0; i < entries.Count; ++i)
		{
			if (entries[i] == null || entries[i].Weight <= 0.0f)
			{
				continue;
			}

			last_weighted = entries[i];
			// Weights 1 and 3 (total 4) with pick 2.5: 2.5 is not below 1, becomes 1.5, below 3,
			// so the second entry.
			if (pick < entries[i].Weight)
			{
				return entries[i];
			}

			pick -= entries[i].Weight;
		}

		// Reached when pick equals the total, since Random.Range's float maximum is inclusive.
		return last_weighted;
	}
}
