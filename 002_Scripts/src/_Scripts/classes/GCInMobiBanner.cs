/*
 * Drives a banner ad through an Android Java plugin. GCInMobiBanner forwards each call unchanged
 * to GCInMobiBannerAndroid, which resolves the plugin object on first use and sends instance
 * method calls. Setup takes an account id and a placement id through init, and create_banner,
 * show, hide, refresh and destroy then map to the Java banner_ methods. No call order is enforced
 * in C#.
 */
using UnityEngine;
using System.Collections;

public class GCInMobiBanner
{
    public static void set_callback_handler(string target)
    {
        GCInMobiBannerAndroid.set_callback_handler(target);
    }

    public static void enable_sdk_logging()
    {
        GCInMobiBannerAndroid.enable_sdk_logging();
    }

    public static void enable_test_mode()
    { // enables test mode when auto-loading ads
        GCInMobiBannerAndroid.enable_test_mode();
    }

    public static void init(string account_id, string placement_id)
    {
        GCInMobiBannerAndroid.init(account_id, placement_id);
    }

    public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
    {
        GCInMobiBannerAndroid.create_banner(refresh_frequency, position);
    }

    public static void show_banner()
    {
        GCInMobiBannerAndroid.show_banner();
    }

    public static void hide_banner()
    {
        GCInMobiBannerAndroid.hide_banner();
    }

    public static void refresh_banner()
    {
        GCInMobiBannerAndroid.refresh_banner();
    }

    public static void destroy_banner()
    {
        GCInMobiBannerAndroid.destroy_banner();
    }

    public static void create_platform_banner(Hashtable value_table)
    {
        GCInMobiBannerAndroid.create_platform_banner(value_table);
    }
}

public class GCInMobiBannerAndroid
{
    /// <summary>
    /// Kept separate from the field in GCInMobiIncentivizedAndroid, even though both look up the
    /// same Java class, so each wrapper does its own first lookup.
    /// </summary>
    private static AndroidJavaObject s_plugin = null;

    static private AndroidJavaObject plugin_instance()
    {
        if (s_plugin == null)
        {
            using (var pluginClass = new AndroidJavaClass("com.dalratec.GCInMobiAndroid"))
            {
                s_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }

        return s_plugin;
    }

    public static void set_callback_handler(string target)
    {
        plugin_instance().Call("set_callback_object", target);
    }

    public static void enable_sdk_logging()
    {
        // Logging here goes to enable_sdk_logging_banner, a different Java method from the one the
        // rewarded wrapper calls.
        plugin_instance().Call("enable_sdk_logging_banner");
    }

    public static void enable_test_mode()
    { // enables test mode when auto-loading ads
        plugin_instance().Call("enable_test_mode");
    }

    public static void init(string account_id, string placement_id)
    {
        plugin_instance().Call("init_banner", account_id, placement_id);
    }

    public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
    {
        // The position is sent as the enum's integer value, and refresh_frequency is passed
        // unchanged to the Java method banner_enable.
        plugin_instance().Call("banner_enable", refresh_frequency, (int)position);
    }

    public static void show_banner()
    {
        plugin_instance().Call("banner_show");
    }

    public static void hide_banner()
    {
        plugin_instance().Call("banner_hide");
    }

    public static void refresh_banner()
    {
        // A refresh is requested through the Java method banner_next.
        plugin_instance().Call("banner_next");
    }

    public static void destroy_banner()
    {
        plugin_instance().Call("banner_disable");
    }

    public static void create_platform_banner(Hashtable value_table)
    {
        plugin_instance().Call("create_platform_banner", value_table.to_json());
    }
}
