/*
 * Bridges the game to an Android Java plugin for interstitial and rewarded ads. GCAppLovin keeps
 * an initialized flag and forwards calls to GCAppLovinAndroid, which resolves the plugin object
 * once and caches it. Both request methods do nothing until init has returned, so requests issued
 * earlier are lost rather than queued. The cache checks and create_platform methods are forwarded
 * regardless of the flag. Ad settings cross to Java as JSON strings built from Hashtables.
 */
using UnityEngine;
using System.Collections;

public class GCAppLovin
{
    /// <summary>
    /// Makes init idempotent, so a second init call is ignored. The flag is set only after the Java
    /// init returns, so a throwing init can be retried.
    /// </summary>
    static bool s_initialized = false;

    public static void set_callback_handler(string target)
    {
        GCAppLovinAndroid.set_callback_handler(target);
    }

    public static void init()
    { // this function must be called to initialize the Applovin Sdk
        if (!s_initialized)
        {
            GCAppLovinAndroid.init();
            s_initialized = true;
        }
    }

    public static void enable_logging()
    {
        GCAppLovinAndroid.enable_logging();
    }

    public static void request_interstitial(Hashtable value_table, bool cache)
    {
        if (s_initialized)
        {
            GCAppLovinAndroid.request_interstitial(value_table, cache);
        }
    }

    /// <summary>
    /// Not gated on initialization, so this check reaches the Java side even before init.
    /// </summary>
    public static bool has_cached_interstitial()
    {
        return GCAppLovinAndroid.has_cached_interstitial();
    }

    public static void request_incentivized(Hashtable value_table, bool cache)
    {
        if (s_initialized)
        {
            GCAppLovinAndroid.request_incentivized(value_table, cache);
        }
    }

    public static bool has_cached_incentivized()
    {
        return GCAppLovinAndroid.has_cached_incentivized();
    }

    public static void create_platform_interstitial(Hashtable value_table)
    {
        GCAppLovinAndroid.create_platform_interstitial(value_table);
    }

    public static void create_platform_incentivized(Hashtable value_table)
    {
        GCAppLovinAndroid.create_platform_incentivized(value_table);
    }
}

public class GCAppLovinAndroid
{
    /// <summary>
    /// Holds the object returned by the plugin's static instance method. The AndroidJavaClass used
    /// to get it is disposed right away.
    /// </summary>
    private static AndroidJavaObject s_plugin_class = null;

    static private AndroidJavaObject plugin_instance()
    {
        if (s_plugin_class == null)
        {
            using (var pluginClass = new AndroidJavaClass("com.dalratec.GCAppLovinAndroid"))
            {
                s_plugin_class = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }

        return s_plugin_class;
    }

    public static void set_callback_handler(string target)
    {
        // CallStatic runs a static Java method on the cached object's class, unlike the request
        // and cache methods below, which call instance methods.
        plugin_instance().CallStatic("set_callback_object", target);
    }

    public static void init()
    { // this function must be called to initialize the Applovin Sdk
        plugin_instance().CallStatic("init_applovin");
    }

    public static void enable_logging()
    {
        plugin_instance().CallStatic("enable_sdk_logging");
    }

    public static void request_interstitial(Hashtable value_table, bool cache)
    {
        plugin_instance().Call("request_interstitial", value_table.to_json(), cache);
    }

    public static bool has_cached_interstitial()
    {
        return plugin_instance().Call<bool>("has_cached_interstitial");
    }

    public static void request_incentivized(Hashtable value_table, bool cache)
    {
        plugin_instance().Call("request_incentivized", value_table.to_json(), cache);
    }

    public static bool has_cached_incentivized()
    {
        return plugin_instance().Call<bool>("has_cached_incentivized");
    }

    public static void create_platform_interstitial(Hashtable value_table)
    {
        plugin_instance().Call("create_platform_interstitial", value_table.to_json());
    }

    public static void create_platform_incentivized(Hashtable value_table)
    {
        plugin_instance().Call("create_platform_incentivized", value_table.to_json());
    }
}
