// Engine stand-in (not Unity): Time. Virtual time advanced by the player loop (Engine.run_frame): every frame is
// 1/60 s of unscaled time, scaled by timeScale; never the wall clock, so runs are deterministic. Inside FixedUpdate,
// time/deltaTime report the fixed step as Unity's do.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static double s_time;
		internal static double s_unscaled_time;
		internal static double s_fixed_time;
		internal static float s_delta;
		internal static float s_unscaled_delta;
		internal static float s_time_scale = 1f;
		internal static float s_fixed_delta = 0.02f;
		internal static int s_frame;
		internal static bool s_in_fixed;

		internal static void reset()
		{
			s_time = 0;
			s_unscaled_time = 0;
			s_fixed_time = 0;
			s_delta = 0f;
			s_unscaled_delta = 0f;
			s_time_scale = 1f;
			s_fixed_delta = 0.02f;
			s_frame = 0;
			s_in_fixed = false;
		}

		public static float time
		{
			get { return (float)(s_in_fixed ? s_fixed_time : s_time); }
		}

		public static float deltaTime
		{
			get { return s_in_fixed ? s_fixed_delta : s_delta; }
		}

		public static float fixedDeltaTime
		{
			get { return s_fixed_delta; }
			set { s_fixed_delta = value < 0.0001f ? 0.0001f : value; }
		}

		public static float unscaledTime
		{
			get { return (float)s_unscaled_time; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_unscaled_delta; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_unscaled_time; }
		}

		public static float timeScale
		{
			get { return s_time_scale; }
			set { s_time_scale = value < 0f ? 0f : value; }
		}

		public static int frameCount
		{
			get { return s_frame; }
		}
	}
}
