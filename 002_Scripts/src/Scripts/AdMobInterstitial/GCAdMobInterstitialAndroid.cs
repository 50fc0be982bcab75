/*
 * Calls into a Java plugin singleton through Unity's AndroidJavaClass and AndroidJavaObject.
 * plugin_instance obtains the singleton from the Java class's static instance method on first use
 * and caches it. Every public method is then a single instance call on it, and Hashtable arguments
 * are turned into a JSON string by MiniJsonExtensions.to_json.
 */
using System.Collections;
using UnityEngine;

public class GCAdMobInterstitialAndroid {
  private static AndroidJavaObject s_plugin = null;

  private static AndroidJavaObject plugin_instance() {
    // The first call of any public method pays for the JNI lookup, and later calls reuse the
    // cached object; the using block disposes only the class handle.
    if (s_plugin == null) {
      using (var pluginClass = new AndroidJavaClass("com.dalratec.GCAdMobAndroid")) {
        s_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance", new object[0]);
      }
    }

    return s_plugin;
  }

  public static void set_callback_handler(string target) {
    plugin_instance().Call ("set_callback_object", new object[] {target});
  }

  public static void enable_test_mode() {
    plugin_instance().Call ("enable_test_mode");
  }

  public static void init(string appId) {
    plugin_instance().Call ("init_interstitial", new object[] {appId});
  }

  public static void request_interstitial(Hashtable value_table, bool cache) {
    plugin_instance().Call("request_interstitial", new object[] { MiniJsonExtensions.to_json(value_table), (bool)cache});
  }

  public static bool has_cached_interstitial(string placement_id) {
    return plugin_instance().Call<bool>("has_cached_interstitial", new object[] { placement_id });
  }

  public static void unpaused() {
    plugin_instance().Call ("unpaused_interstitial");
  }

  public static void stop() {
    plugin_instance().Call("stop");
  }
    
  public static void destroy() {
    plugin_instance().Call("destroy");
  }

  public static void create_platform_interstitial(Hashtable value_table) {
    plugin_instance().Call("create_platform_interstitial", new object[] { MiniJsonExtensions.to_json(value_table) });
  }
}
