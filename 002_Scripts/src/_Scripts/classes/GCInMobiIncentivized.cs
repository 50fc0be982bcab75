/*
 * Passes rewarded-ad calls from the game to an Android Java plugin. GCInMobiIncentivized forwards
 * each call to GCInMobiIncentivizedAndroid, which caches the plugin object after its first lookup.
 * init takes only an account id and calls init_incentivized. Placement ids come with each cache
 * check, and requests carry a JSON-serialized Hashtable.
 */
using UnityEngine;
using System.Collections;

public class GCInMobiIncentivized
{
    public static void set_callback_handler(string target)
    {
        GCInMobiIncentivizedAndroid.set_callback_handler(target);
    }

    public static void enable_sdk_logging()
    {
        GCInMobiIncentivizedAndroid.enable_sdk_logging();
    }

    public static void init(string account_id)
    {
        GCInMobiIncentivizedAndroid.init(account_id);
    }

    public static void request_incentivized(Hashtable value_table, bool cache)
    {
        GCInMobiIncentivizedAndroid.request_incentivized(value_table, cache);
    }

    public static bool has_cached_incentivized(string placement_id)
    {
        return GCInMobiIncentivizedAndroid.has_cached_incentivized(placement_id);
    }

    public static void destroy()
    {
        GCInMobiIncentivizedAndroid.destroy();
    }

    public static void create_platform_incentivized(Hashtable value_table)
    {
        GCInMobiIncentivizedAndroid.create_platform_incentivized(value_table);
    }
}

public class GCInMobiIncentivizedAndroid
{
    /// <summary>
    /// Cached independently of GCInMobiBannerAndroid's field, although the same Java class is
    /// looked up. It is never reset, including by destroy.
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
        plugin_instance().Call("enable_sdk_logging");
    }

    public static void init(string account_id)
    {
        plugin_instance().Call("init_incentivized", account_id);
    }

    public static void request_incentivized(Hashtable value_table, bool cache)
    {
        // to_json turns the table into the string the Java method receives, and the cache flag is
        // forwarded as given.
        plugin_instance().Call("request_incentivized", value_table.to_json(), cache);
    }

    public static bool has_cached_incentivized(string placement_id)
    {
        // The answer comes from the Java side at call time, and nothing is cached in C#.
        return plugin_instance().Call<bool>("has_cached_incentivized", placement_id);
    }

    public static void destroy()
    {
        plugin_instance().Call("destroy");
    }

    public static void create_platform_incentivized(Hashtable value_table)
    {
        plugin_instance().Call("create_platform_incentivized", value_table.to_json());
    }
}
