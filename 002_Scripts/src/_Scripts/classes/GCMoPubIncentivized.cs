/*
 * Relays rewarded-ad calls to an Android Java plugin. GCMoPubIncentivized forwards each call to
 * GCMoPubIncentivizedAndroid, which looks up the plugin object once and caches it. Unlike the
 * other rewarded wrappers in the document, requests carry a placement alias and id as plain
 * strings rather than a JSON table. The lifecycle hooks unpaused, stop and destroy are also
 * forwarded to the Java side.
 */
using UnityEngine;

public class GCMoPubIncentivized
{
    public static void set_callback_handler(string target)
    {
        GCMoPubIncentivizedAndroid.set_callback_handler(target);
    }

    public static void init()
    {
        GCMoPubIncentivizedAndroid.init();
    }

    /// <summary>
    /// The facade takes cache first but the Android method takes it last, so the arguments are
    /// reordered here. For example, request_incentivized(true, alias, id) reaches Java as (alias,
    /// id, true).
    /// </summary>
    public static void request_incentivized(bool cache, string placement_alias, string placement_id)
    {
        GCMoPubIncentivizedAndroid.request_incentivized(placement_alias, placement_id, cache);
    }

    public static bool has_cached_incentivized(string placement_id)
    {
        return GCMoPubIncentivizedAndroid.has_cached_incentivized(placement_id);
    }

    public static void unpaused()
    {
        GCMoPubIncentivizedAndroid.unpaused();
    }

    public static void stop()
    {
        GCMoPubIncentivizedAndroid.stop();
    }

    public static void destroy()
    {
        GCMoPubIncentivizedAndroid.destroy();
    }

    public static void debug_set_forced_provider_name(string provider)
    {
        GCMoPubIncentivizedAndroid.debug_set_forced_provider_name(provider);
    }

    public static void debug_clear_forced_provider_name()
    {
        GCMoPubIncentivizedAndroid.debug_clear_forced_provider_name();
    }
}

public class GCMoPubIncentivizedAndroid
{
    /// <summary>
    /// Looks up the same Java class as GCMoPubBannerAndroid but keeps its own cached reference,
    /// which destroy never clears.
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

    public static void set_callback_handler(string target)
    {
        plugin_instance().Call("set_callback_object", target);
    }

    public static void init()
    {
        plugin_instance().Call("init_incentivized");
    }

    public static void request_incentivized(string placement_alias, string placement_id, bool cache)
    {
        plugin_instance().Call("request_incentivized", placement_alias, placement_id, cache);
    }

    public static bool has_cached_incentivized(string placement_id)
    {
        return plugin_instance().Call<bool>("has_cached_incentivized", placement_id);
    }

    public static void unpaused()
    {
        // Calls unpaused_incentivized, while stop and destroy use Java names without a suffix.
        plugin_instance().Call("unpaused_incentivized");
    }

    public static void stop()
    {
        plugin_instance().Call("stop");
    }

    public static void destroy()
    {
        plugin_instance().Call("destroy");
    }

    public static void debug_set_forced_provider_name(string provider)
    {
        // The _incentivized suffix selects the rewarded counterpart of the banner wrapper's debug
        // method.
        plugin_instance().Call("debug_set_forced_provider_name_incentivized", provider);
    }

    public static void debug_clear_forced_provider_name()
    {
        plugin_instance().Call("debug_clear_forced_provider_name_incentivized");
    }
}
