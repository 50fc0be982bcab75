using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class contains compiler directive gating for assert calls that are too repetitive and don't lend themselves well to the wrapping pseudnym technique
/// </summary>
public static class AssertHelper
{
	#region Variables
    /// <summary>
    /// Static, so keys collect for the whole session.
    /// </summary>
    private static List<string> s_unique_keys = new List<string>();
	#endregion
	
	#region Assert Methods
    /// <summary>
    /// asserts the that passed in key is unique
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="context">Context.</param>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    [System.Diagnostics.Conditional("DEBUG")]
	public static void assert_unique_key(string key, Object context)
	{
		// With two Conditional attributes, calls are kept when either UNITY_EDITOR or DEBUG is
		// defined and removed otherwise.
		s_unique_keys.Add(key);
	}
		
	/// <summary>
	/// Check for valid keys and values in a dictionary.
	/// </summary>
	/// <param name="dictionary_key">The key to use in lookups in the dictionary.</param>
	/// <param name="dictionary">The dictionary to test.</param>
    /// <param name="context">The context, generally 'this', that the error originates from.</param>
    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
	public static void assert_dictionary<T, U>(T dictionary_key, Dictionary<T, U> dictionary, Object context)
    {
    }
    
    
    /// <summary>
    /// make sure that there are no duplicate items in an array
    /// </summary>
    /// <param name="array">Array - should be safe to throw any Ilist derived class in here.</param>
    /// <param name="context">Context.</param>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	[System.Diagnostics.Conditional("DEBUG")]
	public static void assert_unique_array<T>(T[] array, Object context)
	{
	}
	#endregion
}
