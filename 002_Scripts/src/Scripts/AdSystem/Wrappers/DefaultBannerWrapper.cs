/*
 * Provides do-nothing static counterparts of the AdMob banner bridge calls for the editor: every
 * method returns at once, so no banner appears and no callback is ever sent.
 */
using UnityEngine;
using System.Collections;

public class DefaultBannerWrapper
{
	// Static methods mimicking AdMobBanner interface for use in the editor.
	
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
	
	/// <summary>
	/// All init and create_banner overloads ignore their arguments, whichever form is called.
	/// </summary>
	public static void init(string publisherId, string appId)
	{
	}
	
	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
	{
	}
	
	public static void create_banner(int refresh_frequency, AdSystemBannerPosition position, string placementId)
	{
	}
	
	public static void show_banner()
	{
	}
	
	public static void hide_banner()
	{
	}
	
	public static void refresh_banner()
	{
	}
	
	public static void destroy_banner()
	{
	}
	
	public static void create_platform_banner(Hashtable value_table)
	{
	}
	
	public static void debug_set_forced_provider_name(string provider)
	{
	}
	
	public static void debug_clear_forced_provider_name()
	{
	}
}
