using UnityEngine;

/// <summary> Logger facade: warnings, and assertions through Log.logger. </summary>
public static class Log
{
	public class Logger
	{
		/// <summary> Logs the message as an error when the condition does not hold. </summary>
		public void Assert(bool condition, string message)
		{
			if (!condition)
			{
				Debug.LogError("Assertion failed: " + message);
			}
		}
	}

	public static readonly Logger logger = new Logger();

	public static void warning(string message)
	{
		Debug.LogWarning(message);
	}
}
