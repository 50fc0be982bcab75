/*
 * Controls a banner ad through an Android Java plugin. GCMoPubBanner relays each call to
 * GCMoPubBannerAndroid, which caches the plugin object after its first lookup and sends instance
 * method calls. Besides the banner lifecycle, which maps to Java methods such as banner_enable and
 * banner_disable, it can force and clear a provider name for debugging.
 */
using UnityEngine;

public class GCMoPubBanner
{
    public static void set_callback_handler(string target)
    {
        GCMoPubBannerAndroid.set_callback_handler(target);
    }

    public static void init(string appId)
    {
        GCMoPubBannerAndroid.init(appId);
    }

    public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
    {
        GCMoPubBannerAndroid.create_banner(refresh_frequency, position);
    }

    public static void show_banner()
    {
        GCMoPubBannerAndroid.show_banner();
    }

    public static void hide_banner()
    {
        GCMoPubBannerAndroid.hide_banner();
    }

    public static void refresh_banner()
    {
        GCMoPubBannerAndroid.refresh_banner();
    }

    public static void destroy_banner()
    {
        GCMoPubBannerAndroid.destroy_banner();
    }

    public static void debug_set_forced_provider_name(string provider)
    {
        GCMoPubBannerAndroid.debug_set_forced_provider_name(provider);
    }

    public static void debug_clear_forced_provider_name()
    {
        GCMoPubBannerAndroid.debug_clear_forced_provider_name();
    }
}

public class GCMoPubBannerAndroid
{
    /// <summary>
    /// Separate from GCMoPubIncentivizedAndroid's field, though both look up the same Java class.
    /// Each keeps its own reference once it has been fetched.
    /// </summary>
    private static AndroidJavaObject s_plugin = null;

    static private AndroidJavaObject plugin_instance()
    {
        if (s_plugin == null)
        {
            using (var pluginClass = new AndroidJavaClass("com.dalratec.GCMoPubAndroid"))
            {
                s_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }

        return s_plugin;
    }

    public static void init(string appId)
    {
        plugin_instance().Call("init_banner", appId);
    }

    public static void create_banner(int refresh_frequency, AdSystemBannerPosition position)
    {
        // The position travels as its integer enum value, so enum changes alter what Java
        // receives.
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

    public static void set_callback_handler(string target)
    {
        plugin_instance().Call("set_callback_object", target);
    }

    public static void debug_set_forced_provider_name(string provider)
    {
        // Uses the Java method with the _banner suffix, which is distinct from the one
        // GCMoPubIncentivizedAndroid calls.
        plugin_instance().Call("debug_set_forced_provider_name_banner", provider);
    }

    public static void debug_clear_forced_provider_name()
    {
        plugin_instance().Call("debug_clear_forced_provider_name_banner");
    }
}
