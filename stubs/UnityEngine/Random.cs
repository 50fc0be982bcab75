// Engine stand-in (not Unity): Random, a seedable deterministic generator (System.Random) behind Unity's API.
// The host seeds it with Random.InitState(seed) (or Random.seed); without that it starts from seed 0.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal int m_seed;
			internal long m_draws;
		}

		private static readonly object s_lock = new object();
		private static System.Random s_random = new System.Random(0);
		private static int s_seed;
		private static long s_draws;

		public static void InitState(int seed)
		{
			lock (s_lock)
			{
				s_seed = seed;
				s_draws = 0;
				s_random = new System.Random(seed);
			}
		}

		[Obsolete("Deprecated. Use InitState() function or Random.state property instead.")]
		public static int seed
		{
			get { return s_seed; }
			set { InitState(value); }
		}

		public static State state
		{
			get
			{
				lock (s_lock)
				{
					State result = new State();
					result.m_seed = s_seed;
					result.m_draws = s_draws;
					return result;
				}
			}
			set
			{
				lock (s_lock)
				{
					s_seed = value.m_seed;
					s_random = new System.Random(s_seed);
					s_draws = 0;
					while (s_draws < value.m_draws)
					{
						next_int(1 << 24);
					}
				}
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

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = insideUnitSphere;
					if (p.sqrMagnitude > 1E-06f)
					{
						return p.normalized;
					}
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
					{
						return p;
					}
				}
			}
		}

		public static Quaternion rotation
		{
			get
			{
				while (true)
				{
					Quaternion q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					float sqr = Quaternion.Dot(q, q);
					if (sqr > 1E-06f && sqr <= 1f)
					{
						return Quaternion.Normalize(q);
					}
				}
			}
		}

		public static Quaternion rotationUniform { get { return rotation; } }

		public static Color ColorHSV()
		{
			return ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
		}

		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
		{
			Color result = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
			result.a = Mathf.Lerp(alphaMin, alphaMax, value);
			return result;
		}

		// a number in [0, count) (count up to 2^32); caller holds s_lock
		private static int next_int(long count)
		{
			s_draws++;
			if (count <= int.MaxValue)
			{
				return s_random.Next((int)count);
			}
			return (int)(long)(s_random.NextDouble() * count);
		}
	}
}
