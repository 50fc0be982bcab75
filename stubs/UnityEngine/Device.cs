// Engine stand-in (not Unity): the device: Screen (a 720x1280 portrait phone), SystemInfo, Handheld (Vibrate prints
// "Vibrate"), QualitySettings/QualityLevel, Profiler.
using System;

namespace UnityEngine
{
	public sealed class Screen
	{
		const int k_width = 720;
		const int k_height = 1280;

		public static int width
		{
			get { return k_width; }
		}

		public static int height
		{
			get { return k_height; }
		}
	}

	public sealed class SystemInfo
	{
		public static string deviceModel
		{
			get { return "Stand-in Phone"; }
		}

		public static string operatingSystem
		{
			get { return "Android OS 7.0 / API-24"; }
		}
	}

	public sealed class Handheld
	{
		public static void Vibrate()
		{
			Engine.write_out("Vibrate");
		}
	}

	public enum QualityLevel
	{
		Fastest = 0,
		Fast = 1,
		Simple = 2,
		Good = 3,
		Beautiful = 4,
		Fantastic = 5,
	}

	public sealed class QualitySettings
	{
		/// <summary>
		/// This body is empty, so the quality level never changes, whereas Unity switches to the
		/// level at index.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
		}
	}

	public sealed class Profiler
	{
		public static uint usedHeapSize
		{
			get
			{
				long bytes = GC.GetTotalMemory(false);
				return bytes > uint.MaxValue ? uint.MaxValue : (uint)bytes;
			}
		}
	}
}
