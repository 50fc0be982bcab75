using UnityEngine;

/// <summary> Short debug logger. </summary>
public static class D
{
	public static void warning(string message)
	{
		Debug.LogWarning(message);
	}
}
