/*
 * Random-access, shuffle, peek and pop helpers over any IList, plus index checks for lists and
 * multi-dimensional arrays. The list methods return default(T), -1 or false instead of throwing
 * when the list is null or empty. Random choices come from UnityEngine.Random, so they follow its
 * seed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class ListExtensions
{
	public static T get_random_entry<T>(this IList<T> source)
	{
        if (source == null)
            return default(T);

        // On an empty list the index is -1, which fails the check below, so default(T) is
        // returned.
        int index = source.get_random_index<T>();

        if (source.is_index_valid(index))
            return source[index];

		return default(T);
	}

    public static int get_random_index<T>(this IList<T> source)
    {
        if (source == null || source.Count <= 0)
            return -1;

        // The int overload of Random.Range excludes its max, so the result runs from 0 to Count-1.
        return Random.Range(0, source.Count);
    }

    public static void shuffle<T>(this IList<T> source)
    {
        if (source == null)
            return;

        int n = source.Count;
        // Fisher–Yates from the back: each pass swaps slot n with a random slot in 0..n inclusive.
        // For Count 3 the first pass has n=2 and k in 0..2, and the loop stops once n reaches 0.
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            T value = source[k];
            source[k] = source[n];
            source[n] = value;
        }
    }

    public static T first<T> (this IList<T> source)
    {
        if (source != null && source.Count > 0)
        {
            T entry = source[0];
            return entry;
        }
        return default(T);
    }

    public static T last<T>(this IList<T> source)
    {
        if (source != null && source.Count > 0)
        {
            int last_index = source.Count - 1;
            T entry = source[last_index];
            return entry;
        }
        return default(T);
    }

    public static T pop<T>(this IList<T> source)
    {
        if (source != null && source.Count > 0)
        {
            int last_index = source.Count - 1;
            T entry = source[last_index];
            // Removing the last element means no other elements shift.
            source.RemoveAt(last_index);
            return entry;
        }
        return default(T);
    }

    public static bool is_index_valid<T>(this IList<T> source, int index)
    {
        return (source != null) ? (index >= 0 && index < source.Count) : (false);
    }

    public static bool is_index_valid_multi_dimensional(this System.Array arr, params int[] indexes)
    {
        if (arr == null || indexes == null || indexes.Length == 0)
        {
            return false;
        }

        // Each dimension needs exactly one index. For a 2x3 array, (1,2) passes and (1,3) fails on
        // dimension 1.
        if (arr.Rank != indexes.Length)
        {
            return false;
        }

        for (int i = 0; i < indexes.Length; ++i)
        {
            if (indexes[i] < 0 || indexes[i] >= arr.GetLength(i))
            {
                return false;
            }
        }

        return true;
    }
}
