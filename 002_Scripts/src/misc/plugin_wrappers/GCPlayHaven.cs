/*
 * Routes interstitial calls through a static facade to an Android Java plugin object.
 * GCPlayHavenInterstitial only delegates to GCPlayHavenInterstitialAndroid. That class gets the
 * plugin once from a Java class's static instance method and reuses it for every later call. Cache
 * and show share request_interstitial and differ only by its flag.
 */
using UnityEngine;
using System.Collections;

public class GCPlayHavenInterstitial {
    public static void set_callback_handler(string target) {
        GCPlayHavenInterstitialAndroid.set_callback_handler(target);
    }

    public static void init(string secret, string token) {
        GCPlayHavenInterstitialAndroid.init(secret, token);
    }

    public static void cache_interstitial(string placement_alias, string placement_id) {
        GCPlayHavenInterstitialAndroid.request_interstitial(placement_alias, placement_id, true);
    }

    public static void show_interstitial(string placement_alias, string placement_id) {
        GCPlayHavenInterstitialAndroid.request_interstitial(placement_alias, placement_id, false);
    }

    public static bool has_cached_interstitial(string placement_id) {
        return GCPlayHavenInterstitialAndroid.has_cached_interstitial(placement_id);
    }

    public static void unpaused() {
        GCPlayHavenInterstitialAndroid.unpaused();
    }

    public static void stop() {
        GCPlayHavenInterstitialAndroid.stop();
    }

    public static void destroy() {
        GCPlayHavenInterstitialAndroid.destroy();
    }

    public static void create_platform_interstitial(Hashtable value_table) {
        GCPlayHavenInterstitialAndroid.create_platform_interstitial(value_table);
    }
}

public class GCPlayHavenInterstitialAndroid {
    /// <summary>
    /// Filled lazily by plugin_instance on first use and never reset by this class.
    /// </summary>
    static AndroidJavaObject s_plugin;

    static AndroidJavaObject plugin_instance() {
        if (s_plugin == null) {
            // The AndroidJavaClass is disposed right after the lookup, while the returned instance
            // object is kept in s_plugin.
            using (var ajc = new AndroidJavaClass("com.dalratec.GCPlayHavenAndroid")) {
                s_plugin = ajc.CallStatic<AndroidJavaObject>("instance");
            }
        }

        return s_plugin;
    }

    public static void set_callback_handler(string target) {
        plugin_instance().Call("set_callback_object", target);
    }

    public static void init(string secret, string token) {
        plugin_instance().Call("init", secret, token);
    }

    /// <summary>
    /// When cache is true this calls the plugin's cache_interstitial, and when it is false it calls
    /// show_interstitial, with the same alias and ID arguments.
    /// </summary>
    public static void request_interstitial(string placement_alias, string placement_id, bool cache) {
        if(cache) {
            plugin_instance().Call("cache_interstitial", placement_alias, placement_id);
        } else {
            plugin_instance().Call("show_interstitial", placement_alias, placement_id);
        }
    }

    public static bool has_cached_interstitial(string placement_id) {
        return plugin_instance().Call<bool>("has_cached_interstitial", placement_id);
    }

    public static void unpaused() {
        plugin_instance().Call("unpaused_interstitial");
    }

    public static void stop() {
        plugin_instance().Call("stop");
    }

    public static void destroy() {
        plugin_instance().Call("destroy");
    }

    public static void create_platform_interstitial(Hashtable value_table) {
        // The table is sent as the string its to_json extension returns. If that result is not a
        // string, the as cast yields null and null is passed.
        plugin_instance().Call("create_platform_interstitial", value_table.to_json() as string);
    }
}
