// Engine stand-in (not Unity): Application (an Android player: not the editor, playing; persistentDataPath is the
// host's data folder; Quit() asks the host's loop to end; OpenURL prints the address) and RuntimePlatform.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static string s_persistent_data_path = "";
		internal static int s_target_frame_rate = -1;

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		internal static bool has_log_listeners
		{
			get { return logMessageReceived != null || logMessageReceivedThreaded != null; }
		}

		internal static void raise_log(string condition, string stack_trace, LogType type)
		{
			LogCallback main = logMessageReceived;
			LogCallback threaded = logMessageReceivedThreaded;
			if (main != null)
			{
				main(condition, stack_trace, type);
			}
			if (threaded != null)
			{
				threaded(condition, stack_trace, type);
			}
		}

		internal static void clear_log_listeners()
		{
			logMessageReceived = null;
			logMessageReceivedThreaded = null;
		}

		public static RuntimePlatform platform
		{
			// This is always Android, whatever the host runs on; Unity reports the platform the
			// player actually runs on.
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string persistentDataPath
		{
			get { return s_persistent_data_path; }
		}

		public static int targetFrameRate
		{
			get { return s_target_frame_rate; }
			set { s_target_frame_rate = value; }
		}

		public static void Quit()
		{
			Engine.s_quit_requested = true;
		}

		public static void OpenURL(string url)
		{
			// This only prints the address, while Unity hands it to the system to open.
			Engine.write_out("OpenURL: " + url);
		}
	}
}
