// Engine stand-in (not Unity): Debug. Log goes to standard output, warnings, errors and exceptions to standard error
// (through Engine's writers, see Engine.set_output), and every message raises Application.logMessageReceived.
// isDebugBuild is set by the host (Engine.init's development_build).
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public sealed class Debug
	{
		internal static bool s_debug_build;

		public static bool isDebugBuild
		{
			get { return s_debug_build; }
		}

		static string text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Engine.log(LogType.Log, text(message), null);
		}

		public static void Log(object message, Object context)
		{
			Engine.log(LogType.Log, text(message), null);
		}

		public static void LogWarning(object message)
		{
			Engine.log(LogType.Warning, text(message), null);
		}

		public static void LogWarning(object message, Object context)
		{
			Engine.log(LogType.Warning, text(message), null);
		}

		public static void LogError(object message)
		{
			Engine.log(LogType.Error, text(message), null);
		}

		public static void LogError(object message, Object context)
		{
			Engine.log(LogType.Error, text(message), null);
		}

		public static void LogException(Exception exception)
		{
			Engine.log_exception(exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			Engine.log_exception(exception);
		}

		public static void Break()
		{
		}
	}
}
