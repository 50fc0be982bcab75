/*
 * Forwards rewarded-ad and lifecycle calls from the game to an Android Java plugin.
 * GCChartboostIncentivized is a thin static layer over GCChartboostIncentivizedAndroid, which
 * looks up the plugin object on first use and caches it. No initialization flag is kept here, so
 * requests are passed on whatever has or has not been called before them. back_button_pressed,
 * stop and destroy are forwarded as Java instance methods of the same name.
 */
using UnityEngine;
using System.Collections;

public class GCChartboostIncentivized
{
    public static void set_callback_handler(string target)
    {
        GCChartboostIncentivizedAndroid.set_callback_handler(target);
    }

    public static void init(string appId, string appSignature)
    {
        GCChartboostIncentivizedAndroid.init(appId, appSignature);
    }

    public static void request_incentivized(Hashtable value_table, bool cache)
    {
        GCChartboostIncentivizedAndroid.request_incentivized(value_table, cache);
    }

    public static bool has_cached_incentivized(string placement_id)
    {
        return GCChartboostIncentivizedAndroid.has_cached_incentivized(placement_id);
    }

    public static void back_button_pressed()
    {
        GCChartboostIncentivizedAndroid.back_button_pressed();
    }

    public static void stop()
    {
        GCChartboostIncentivizedAndroid.stop();
    }

    public static void destroy()
    {
        GCChartboostIncentivizedAndroid.destroy();
    }

    public static void unpaused()
    {
        GCChartboostIncentivizedAndroid.unpaused();
    }

    public static void create_platform_incentivized(Hashtable value_table)
    {
        GCChartboostIncentivizedAndroid.create_platform_incentivized(value_table);
    }

    public static void enable_sdk_logging()
    {
        GCChartboostIncentivizedAndroid.enable_sdk_logging();
    }
}

public class GCChartboostIncentivizedAndroid
{
    /// <summary>
    /// Fetched lazily and never cleared, so destroy does not reset it and later calls reuse the
    /// same Java object.
    /// </summary>
    private static AndroidJavaObject s_plugin = null;

    static private AndroidJavaObject plugin_instance()
    {
        if (s_plugin == null)
        {
            using (var pluginClass = new AndroidJavaClass("com.dalratec.GCChartboostAndroid"))
            {
                s_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }

        return s_plugin;
    }

    public static void set_callback_handler(string target)
    {
        // The target string is handed to Java as is, and the C# side keeps no copy of it.
        plugin_instance().Call("set_callback_object", target);
    }

    public static void init(string appId, string appSignature)
    {
    }

    public static void request_incentivized(Hashtable value_table, bool cache)
    {
        // The table crosses to Java as a JSON string, and the cache flag is passed unchanged.
        plugin_instance().Call("request_incentivized", value_table.to_json(), cache);
    }

    public static bool has_cached_incentivized(string placement_id)
    {
        // The Java side is asked per placement id, so the answer reflects its cache at call time
        // rather than any state held in C#.
        return plugin_instance().Call<bool>("has_cached_incentivized", placement_id);
    }

    public static void back_button_pressed()
    {
        plugin_instance().Call("back_button_pressed");
    }

    public static void stop()
    {
        plugin_instance().Call("stop");
    }

    public static void destroy()
    {
        plugin_instance().Call("destroy");
    }

    public static void unpaused()
    {
    }

    public static void create_platform_incentivized(Hashtable value_table)
    {
        plugin_instance().Call("create_platform_incentivized", value_table.to_json());
    }

    public static void enable_sdk_logging()
    {
        plugin_instance().Call("enable_sdk_logging");
    }
}
