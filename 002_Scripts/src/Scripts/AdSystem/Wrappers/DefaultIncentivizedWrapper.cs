/*
 * Stands in for a rewarded-video bridge in the editor. Request and show calls never display
 * anything; each starts a short coroutine that reports a load failure to the AdSystem object.
 * has_cached always answers false, so callers take their failure path. All other methods do
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class DefaultIncentivizedWrapper
{
	// Static methods for use in the editor.
	
	public static void set_callback_handler(string target)
	{
	}
	
	public static void enable_sdk_logging()
	{
	}
	
	public static void enable_test_mode()
	{
	}
	
	public static void init()
	{
	}
	
	public static void init(string appId)
	{
	}
	
	public static void init(string secret, string token)
	{
	}
	
	public static void set_auto_cache_incentivized(bool cache)
	{
	}
	
	public static void add_auto_cache_placement(string placement)
	{
	}
	
	public static void show_incentivized(Hashtable value_table)
	{
		// Showing also reports a failed load, not a completed view; each call passes a new owner
		// object.
		CoroutineManager.Instance.start_coroutine(new object(),"fake_load_fail", fake_load_fail());
	}
	
	public static void request_incentivized(bool cache)
	{
		CoroutineManager.Instance.start_coroutine(new object(),"fake_load_fail", fake_load_fail());
	}
	
	public static void request_incentivized(string location, string placement_id, bool cache)
	{
		CoroutineManager.Instance.start_coroutine(new object(),"fake_load_fail", fake_load_fail());
	}
	
	public static void request_incentivized(string location, bool cache)
	{
		CoroutineManager.Instance.start_coroutine(new object(),"fake_load_fail", fake_load_fail());
	}
	
	public static void request_incentivized(Hashtable value_table, bool cache)
	{
		CoroutineManager.Instance.start_coroutine(new object(),"fake_load_fail", fake_load_fail());
	}
	
	public static bool has_cached_incentivized()
	{
		return false;
	}
	
	public static bool has_cached_incentivized(string location)
	{
		return false;
	}
	
	public static void show_cached_incentivized()
	{
	}
	
	public static void back_button_pressed()
	{
	}
	
	public static void stop()
	{
	}
	
	public static void destroy()
	{
	}
	
	public static void unpaused()
	{
	}
	
	public static void create_platform_incentivized(Hashtable value_table)
	{
	}
	
	public static void debug_set_forced_provider_name(string provider)
	{
	}
	
	public static void debug_clear_forced_provider_name()
	{
	}
	
	
	/// <summary>
	/// Waits 0.1 s, so the failure arrives after the request call has returned. It then sends
	/// incentivized_failed_to_load_listener with "Editor" to the active GameObject named AdSystem.
	/// Nothing happens if no such object exists; SendMessage logs an error if no component on it
	/// has that method.
	/// </summary>
	static IEnumerator fake_load_fail()
	{
        yield return new WaitForSeconds(0.1f);
		
        GameObject ad_system = GameObject.Find("AdSystem");
        if(ad_system != null)
        {
            ad_system.SendMessage("incentivized_failed_to_load_listener", "Editor");
        }
	}
}
