// Engine stand-in (not Unity): the device: Screen (a 720x1280 portrait phone, resizable by the host with
// Screen.set_size), SystemInfo, Handheld (Vibrate prints "Vibrate"), QualitySettings/QualityLevel, Profiler.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3,
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Screen
	{
		internal static int s_width = 720;
		internal static int s_height = 1280;

		/// <summary>Host-facing: the screen size in pixels (default 720x1280, portrait).</summary>
		public static void set_size(int width, int height)
		{
			s_width = width;
			s_height = height;
		}

		public static int width
		{
			get { return s_width; }
		}

		public static int height
		{
			get { return s_height; }
		}

		public static float dpi
		{
			get { return 320f; }
		}

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static bool fullScreen { get; set; } = true;
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3,
	}

	public sealed class SystemInfo
	{
		internal static string s_device_unique_identifier = "";

		public static string deviceModel
		{
			get { return "Stand-in Phone"; }
		}

		public static string deviceName
		{
			get { return "<unknown>"; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Handheld; }
		}

		public static string operatingSystem
		{
			get { return "Android OS 7.0 / API-24"; }
		}

		/// <summary>Stable per data folder (derived from its full path), as a device's id is stable per device.</summary>
		public static string deviceUniqueIdentifier
		{
			get { return s_device_unique_identifier; }
		}

		internal static void set_identity(string data_folder)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(data_folder ?? ""));
				StringBuilder text = new StringBuilder();
				foreach (byte b in hash)
				{
					text.Append(b.ToString("x2"));
				}
				s_device_unique_identifier = text.ToString();
			}
		}

		public static int systemMemorySize
		{
			get { return 2048; }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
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
		static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		internal static int s_level = 3;

		public static string[] names
		{
			get { return (string[])s_names.Clone(); }
		}

		public static int GetQualityLevel()
		{
			return s_level;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index < 0)
			{
				index = 0;
			}
			if (index >= s_names.Length)
			{
				index = s_names.Length - 1;
			}
			s_level = index;
		}

		[Obsolete("use GetQualityLevel/SetQualityLevel")]
		public static QualityLevel currentLevel
		{
			get { return (QualityLevel)s_level; }
			set { s_level = (int)value; }
		}

		public static int vSyncCount { get; set; }

		public static int antiAliasing { get; set; }
	}

	public sealed class Profiler
	{
		public static bool enabled { get; set; }

		public static uint usedHeapSize
		{
			get
			{
				long bytes = GC.GetTotalMemory(false);
				return bytes > uint.MaxValue ? uint.MaxValue : (uint)bytes;
			}
		}

		public static void BeginSample(string name)
		{
		}

		public static void EndSample()
		{
		}
	}
}
