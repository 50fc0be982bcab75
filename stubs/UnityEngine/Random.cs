// Engine stand-in (not Unity): Random, a seedable deterministic generator (System.Random) behind Unity's API.
// The host seeds it with Random.InitState(seed); without that it starts from seed 0.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static readonly object s_lock = new object();
		private static System.Random s_random = new System.Random(0);

		public static void InitState(int seed)
		{
			lock (s_lock)
			{
				s_random = new System.Random(seed);
			}
		}

		// [0, 1] inclusive of both ends, as Unity's Random.value
		public static float value
		{
			get
			{
				lock (s_lock)
				{
					return next_int((1 << 24) + 1) / (float)(1 << 24);
				}
			}
		}

		// min inclusive, max inclusive
		public static float Range(float min, float max)
		{
			float t = value;
			return min + (max - min) * t;
		}

		// min inclusive, max exclusive (if max < min: max exclusive, min inclusive; if equal: min)
		public static int Range(int min, int max)
		{
			lock (s_lock)
			{
				if (min == max)
				{
					return min;
				}
				if (max > min)
				{
					return min + next_int((long)max - min);
				}
				return min - next_int((long)min - max);
			}
		}

		// a number in [0, count) (count up to 2^32); caller holds s_lock
		private static int next_int(long count)
		{
			if (count <= int.MaxValue)
			{
				return s_random.Next((int)count);
			}
			return (int)(long)(s_random.NextDouble() * count);
		}
	}
}
