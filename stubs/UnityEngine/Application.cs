// Engine stand-in (not Unity): Application (an Android player: not the editor, playing; persistentDataPath is the
// host's data folder; Quit() asks the host's loop to end; OpenURL prints the address) and RuntimePlatform.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		PS3 = 9,
		XBOX360 = 10,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17,
		WSAPlayerX86 = 18,
		WSAPlayerX64 = 19,
		WSAPlayerARM = 20,
		TizenPlayer = 23,
		PSP2 = 24,
		PS4 = 25,
		XboxOne = 27,
		SamsungTVPlayer = 28,
		WiiU = 30,
		tvOS = 31,
		Switch = 32,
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

		[Obsolete("use Application.logMessageReceived")]
		public static void RegisterLogCallback(LogCallback handler)
		{
			logMessageReceived += handler;
		}

		public static RuntimePlatform platform
		{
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

		public static bool isMobilePlatform
		{
			get { return true; }
		}

		public static bool isConsolePlatform
		{
			get { return false; }
		}

		public static string persistentDataPath
		{
			get { return s_persistent_data_path; }
		}

		public static string temporaryCachePath
		{
			get { return s_persistent_data_path; }
		}

		public static int targetFrameRate
		{
			get { return s_target_frame_rate; }
			set { s_target_frame_rate = value; }
		}

		public static bool runInBackground { get; set; }

		public static void Quit()
		{
			Engine.s_quit_requested = true;
		}

		public static void OpenURL(string url)
		{
			Engine.write_out("OpenURL: " + url);
		}
	}
}
