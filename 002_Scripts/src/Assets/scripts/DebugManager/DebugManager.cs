using System;

/// <summary> Global log filter level (passed on to the Android logger) and the feed of logged messages that
/// ErrorDisplay shows on screen. </summary>
public static class DebugManager
{
	private static LogLevel s_log_level = LogLevel.LogWarning;

	public static event Action<LogLevel, string> OnLogEvent;

	public static LogLevel LogLevel
	{
		get { return s_log_level; }
		set
		{
			s_log_level = value;
			LoggerUtilities.set_log_level(value);
		}
	}
}
