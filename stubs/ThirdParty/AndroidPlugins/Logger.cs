// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrapper LoggerUtilities_Android.cs, not from
// the plugin.
// Stands in for the Java class com.dalratec.Logger, the game's bridge to Android's log (logcat). The log here is the
// standard output: log_msg writes "[logcat LEVEL] message" when the level is at or above the one set with
// set_log_level (the game's LogLevel values: higher is more severe; all pass until a level is set), log_raw writes
// "[logcat TAG] message". It writes to the console directly, not through Debug.Log, as logcat is not Unity's log.
using System;

namespace com.dalratec
{
	public class Logger
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.Logger";

		private static int? s_min_level = null;

		public Logger()
		{
		}

		internal static void reset()
		{
			s_min_level = null;
		}

		public static void set_log_level(int level)
		{
			s_min_level = level;
		}

		public static void log_msg(int level, string message)
		{
			if (s_min_level.HasValue && level < s_min_level.Value)
			{
				return;
			}
			Console.WriteLine("[logcat " + level + "] " + message);
		}

		public static void log_raw(string message, string tag)
		{
			Console.WriteLine("[logcat" + (string.IsNullOrEmpty(tag) ? string.Empty : " " + tag) + "] " + message);
		}
	}
}
