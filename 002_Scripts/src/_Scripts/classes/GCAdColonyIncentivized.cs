/*
 * Exposes a static facade over an Android Java ad plugin for rewarded ads. GCAdColonyIncentivized
 * hands each call to GCAdColonyIncentivizedAndroid, which looks up the Java plugin object once and
 * reuses it. init must have returned before request_incentivized does anything, and requests made
 * earlier are silently dropped rather than queued. Request settings travel to Java as a Hashtable
 * serialized to a JSON string.
 */
using UnityEngine;
using System.Collections;

public class GCAdColonyIncentivized
{
    /// <summary>
    /// Set only after the Android init call returns, so if that call throws the flag stays false
    /// and a later init tries again. It gates request_incentivized but not the cache check or
    /// create_platform_incentivized.
    /// </summary>
    static bool s_initialized = false;

    public static void set_callback_handler(string target)
    {
        GCAdColonyIncentivizedAndroid.set_callback_handler(target);
    }

    public static void init(string appId, string[] zoneIds)
    { // this function initializes the AdColony sdk
        if (!s_initialized)
        {
            GCAdColonyIncentivizedAndroid.init(appId, zoneIds);
            s_initialized = true;
        }
    }

    public static void enable_logging()
    {
        GCAdColonyIncentivizedAndroid.enable_logging();
    }

    public static void request_incentivized(Hashtable value_table, bool cache)
    {
        if (s_initialized)
        {
            GCAdColonyIncentivizedAndroid.request_incentivized(value_table, cache);
        }
    }

    public static bool has_cached_incentivized(string placement_id)
    {
        return GCAdColonyIncentivizedAndroid.has_cached_incentivized(placement_id);
    }

    public static void create_platform_incentivized(Hashtable value_table)
    {
        GCAdColonyIncentivizedAndroid.create_platform_incentivized(value_table);
    }
}

public class GCAdColonyIncentivizedAndroid
{
    /// <summary>
    /// Holds the object returned by the plugin's static instance method. The temporary class handle
    /// is disposed, but this reference is kept for every later call.
    /// </summary>
    private static AndroidJavaObject s_plugin_class = null;

    static private AndroidJavaObject plugin_instance()
    {
        if (s_plugin_class == null)
        {
            using (var pluginClass = new AndroidJavaClass("com.dalratec.GCAdColonyAndroid"))
            {
                s_plugin_class = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }

        return s_plugin_class;
    }

    public static void set_callback_handler(string target)
    {
        // CallStatic runs a static Java method on the cached object's class. The request, cache
        // and create methods below call instance methods instead.
        plugin_instance().CallStatic("set_callback_object", target);
    }

    public static void init(string appId, string[] zoneIds)
    { // this function initializes the AdColony sdk
        // A store string chosen from Platforms.IsAmazon is sent along with the app id and zone
        // ids.
        string store = Platforms.IsAmazon ? "amazon" : "google";
        plugin_instance().CallStatic("init_adcolony", appId, zoneIds, store);
    }

    public static void enable_logging()
    {
        plugin_instance().CallStatic("enable_sdk_logging");
    }

    public static void request_incentivized(Hashtable value_table, bool cache)
    {
        plugin_instance().Call("request_incentivized", value_table.to_json(), cache);
    }

    public static bool has_cached_incentivized(string placement_id)
    {
        return plugin_instance().Call<bool>("has_cached_incentivized", placement_id);
    }

    public static void create_platform_incentivized(Hashtable value_table)
    {
        plugin_instance().Call("create_platform_incentivized", value_table.to_json());
    }
}
