/*
 * Wraps an Android Java banner plugin. GCAdMobBanner passes each call to GCAdMobBannerAndroid,
 * which fetches the plugin object on first use and forwards every call as an instance method call.
 * No state is tracked in C#, so the order of init, create, show, hide, refresh and destroy is left
 * to the Java side. The C# names map to differently named Java methods, for example create_banner
 * to banner_enable and destroy_banner to banner_disable.
 */
using UnityEngine;
using System.Collections;

public class GCAdMobBanner
{
    public static void set_callback_handler(string target)
    {
        GCAdMobBannerAndroid.set_callback_handler(target);
    }

    public static void init(string appId)
    {
        GCAdMobBannerAndroid.init(appId);
    }

    public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
    {
        GCAdMobBannerAndroid.create_banner(refresh_frequency, position);
    }

    public static void show_banner()
    {
        GCAdMobBannerAndroid.show_banner();
    }

    public static void hide_banner()
    {
        GCAdMobBannerAndroid.hide_banner();
    }

    public static void refresh_banner()
    {
        GCAdMobBannerAndroid.refresh_banner();
    }

    public static void destroy_banner()
    {
        GCAdMobBannerAndroid.destroy_banner();
    }

    public static void create_platform_banner(Hashtable value_table)
    {
        GCAdMobBannerAndroid.create_platform_banner(value_table);
    }

    // Use smart banners instead of getting a non-smart banner of specified dimensions.
    public static void use_smart_banners(bool enable)
    {
        GCAdMobBannerAndroid.use_smart_banners(enable);
    }
}

public class GCAdMobBannerAndroid
{
    /// <summary>
    /// Set on the first plugin_instance call and never cleared, so every later call, including one
    /// after destroy_banner, reuses the same Java object.
    /// </summary>
    private static AndroidJavaObject s_plugin = null;

    static private AndroidJavaObject plugin_instance()
    {
        if (s_plugin == null)
        {
            using (var pluginClass = new AndroidJavaClass("com.dalratec.GCAdMobAndroid"))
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

    public static void init(string appId)
    {
        plugin_instance().Call("init_banner", appId);
    }

    public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
    {
        // The position enum is sent as its integer value, so changing the enum's member values or
        // order changes what the Java side receives.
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
        // The table crosses to Java as the JSON string produced by to_json.
        plugin_instance().Call("create_platform_banner", value_table.to_json());
    }

    // Use smart banners instead of getting a non-smart banner of specified dimensions.
    public static void use_smart_banners(bool enable)
    {
        plugin_instance().Call("use_smart_banners", enable);
    }
}
