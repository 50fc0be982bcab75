/*
 * Stands in for an interstitial bridge in the editor with static methods that do nothing. The
 * exceptions are the request_interstitial overloads, which each schedule a fake load failure, and
 * has_cached_interstitial, which always returns false. Interstitials therefore never show in the
 * editor and callers always take their failure path.
 */
using UnityEngine;
using System.Collections;

public class DefaultInterstitialWrapper
{
	// Static methods mimicking GCAdMobInterstitial interface for use in the editor.
	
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
	
	public static void set_auto_cache_interstitials(bool cache)
	{
	}
	
	public static void add_auto_cache_placement(string placement)
	{
	}
	
	public static void request_interstitial(bool cache)
	{
		// Every overload behaves the same whatever its arguments, including when cache is true.
		CoroutineManager.Instance.start_coroutine(new object(), "fake_load_fail", fake_load_fail());
	}
	
	public static void request_interstitial(string location, string placement_id, bool cache)
	{
		CoroutineManager.Instance.start_coroutine(new object(), "fake_load_fail", fake_load_fail());
	}
	
	public static void request_interstitial(string location, bool cache)
	{
		CoroutineManager.Instance.start_coroutine(new object(), "fake_load_fail", fake_load_fail());
	}
	
	public static void request_interstitial(Hashtable value_table, bool cache)
	{
		CoroutineManager.Instance.start_coroutine(new object(), "fake_load_fail", fake_load_fail());
	}
	
	public static bool has_cached_interstitial()
	{
		return false;
	}
	
	public static bool has_cached_interstitial(string location)
	{
		return false;
	}
	
	/// <summary>
	/// Does nothing; since has_cached_interstitial is false there is never a cached ad to show.
	/// </summary>
	public static void show_cached_interstitial()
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
	
	public static void create_platform_interstitial(Hashtable value_table)
	{
	}
	
	public static void debug_set_forced_provider_name(string provider)
	{
	}
	
	public static void debug_clear_forced_provider_name()
	{
	}
	
	public static void debug_set_forced_disable_mopub_internal_ads(bool disable)
	{
	}
	
	
	/// <summary>
	/// After 0.1 s, sends interstitial_failed_to_load_listener with "Editor" to the active
	/// GameObject named AdSystem if one is found. The delay keeps the callback from arriving inside
	/// the request call itself.
	/// </summary>
	static IEnumerator fake_load_fail()
	{
        yield return new WaitForSeconds(0.1f);
		
        GameObject ad_system = GameObject.Find("AdSystem");
        if(ad_system != null)
        {
            ad_system.SendMessage("interstitial_failed_to_load_listener", "Editor");
        }
	}
}
