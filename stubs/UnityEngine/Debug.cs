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

		public static bool developerConsoleVisible { get; set; }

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

		public static void LogFormat(string format, params object[] args)
		{
			Engine.log(LogType.Log, string.Format(format, args), null);
		}

		public static void LogFormat(Object context, string format, params object[] args)
		{
			Engine.log(LogType.Log, string.Format(format, args), null);
		}

		public static void LogWarning(object message)
		{
			Engine.log(LogType.Warning, text(message), null);
		}

		public static void LogWarning(object message, Object context)
		{
			Engine.log(LogType.Warning, text(message), null);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Engine.log(LogType.Warning, string.Format(format, args), null);
		}

		public static void LogWarningFormat(Object context, string format, params object[] args)
		{
			Engine.log(LogType.Warning, string.Format(format, args), null);
		}

		public static void LogError(object message)
		{
			Engine.log(LogType.Error, text(message), null);
		}

		public static void LogError(object message, Object context)
		{
			Engine.log(LogType.Error, text(message), null);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			Engine.log(LogType.Error, string.Format(format, args), null);
		}

		public static void LogErrorFormat(Object context, string format, params object[] args)
		{
			Engine.log(LogType.Error, string.Format(format, args), null);
		}

		public static void LogException(Exception exception)
		{
			Engine.log_exception(exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			Engine.log_exception(exception);
		}

		public static void LogAssertion(object message)
		{
			Engine.log(LogType.Assert, text(message), null);
		}

		public static void Assert(bool condition)
		{
			if (!condition)
			{
				Engine.log(LogType.Assert, "Assertion failed", null);
			}
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				Engine.log(LogType.Assert, text(message), null);
			}
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				Engine.log(LogType.Assert, message, null);
			}
		}

		public static void Assert(bool condition, object message, Object context)
		{
			if (!condition)
			{
				Engine.log(LogType.Assert, text(message), null);
			}
		}

		public static void AssertFormat(bool condition, string format, params object[] args)
		{
			if (!condition)
			{
				Engine.log(LogType.Assert, string.Format(format, args), null);
			}
		}

		public static void Break()
		{
		}

		public static void DebugBreak()
		{
		}

		public static void ClearDeveloperConsole()
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
		{
		}
	}
}
