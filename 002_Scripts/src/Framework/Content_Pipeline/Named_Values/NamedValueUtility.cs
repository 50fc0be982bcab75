/*
 * Static array helpers: one resizes an array in place through a ref parameter, and the others
 * check an array or a single value. The checks return false at the first problem and optionally
 * log a warning tied to the given context object.
 */
using UnityEngine;

public class NamedValueUtility
{
	public static void resize_array<T>(ref T[] array, int delta)
	{
		int old_length = array.Length;
		// A negative result clamps to zero. Example: length 3 with delta -5 gives an empty array;
		// delta +2 gives length 5, with the two new slots left at default(T).
		int new_length = Mathf.Max(0, old_length + delta);

		T[] new_array = new T[new_length];
		for (int i = 0; i < Mathf.Min(new_length, old_length); ++i)
		{
			new_array[i] = array[i];
		}

		array = new_array;
	}

	/// <summary>
	/// Fails on a null array, an empty array or the first null element found.
	/// </summary>
	public static bool validity_check_array<T>(T[] array, Object context = null, bool output_debug_logs = true) where T : class
	{
		if (array == null)
		{
			if (output_debug_logs)
			{
				Debug.LogWarning("array is null!", context);
			}

			return false;
		}

		if (array.Length == 0)
		{
			if (output_debug_logs)
			{
				Debug.LogWarning("array.Length == 0!", context);
			}

			return false;
		}

		for (int i = 0; i < array.Length; ++i)
		{
			if (array[i] == null)
			{
				if (output_debug_logs)
				{
					Debug.LogWarning("array[" + i + "] is null", context);
				}

				return false;
			}
		}

		return true;
	}

	public static bool validity_check_array<T>(T[] array, T min_value, Object context = null, bool output_debug_logs = true) where T : struct, System.IComparable
	{
		if (array == null)
		{
			if (output_debug_logs)
			{
				Debug.LogWarning("array is null!", context);
			}

			return false;
		}

		if (array.Length == 0)
		{
			if (output_debug_logs)
			{
				Debug.LogWarning("array.Length == 0!", context);
			}

			return false;
		}

		for (int i = 0; i < array.Length; ++i)
		{
			// Each element goes through validity_check, so a failing element logs two warnings
			// when logging is on. Example: {3, -1} with min_value 0 fails at index 1.
			if (!validity_check(array[i], min_value, context, output_debug_logs))
			{
				if (output_debug_logs)
				{
					Debug.LogWarning("array[" + i + "] < " + min_value, context);
				}

				return false;
			}
		}

		return true;
	}

	public static bool validity_check<T>(T value, T min_value, Object context = null, bool output_debug_logs = true) where T : struct, System.IComparable
	{
		// A value equal to min_value passes; only values strictly below it fail.
		if (value.CompareTo(min_value) < 0)
		{
			if (output_debug_logs)
			{
				Debug.LogWarning("Value is below min_value!", context);
			}

			return false;
		}

		return true;
	}
}
