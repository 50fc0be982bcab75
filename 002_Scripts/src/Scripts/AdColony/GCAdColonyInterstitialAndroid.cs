/*
 * Bridges C# calls to a Java plugin singleton through Unity's JNI wrappers. plugin_instance
 * fetches the singleton once and caches it, and each public method then calls one named Java
 * method on it. set_callback_handler, init and enable_logging are made as static Java calls, and
 * the other three are instance calls that send Hashtables as JSON from MiniJsonExtensions.to_json.
 */
using System.Collections;
using UnityEngine;

public class GCAdColonyInterstitialAndroid {
  private static AndroidJavaObject s_plugin_class;

  private static AndroidJavaObject plugin_instance() {
    // Only the first call does the lookup; the using block disposes the class handle, while the
    // fetched instance stays cached in the static field.
    if (s_plugin_class == null) {
      using (var pluginClass = new AndroidJavaClass("com.dalratec.GCAdColonyAndroid")) {
        s_plugin_class = pluginClass.CallStatic<AndroidJavaObject>("instance", new object[0]);
      }
    }

    return s_plugin_class;
  }

  public static void set_callback_handler(string target) {
    plugin_instance().CallStatic("set_callback_object", new object[] { target });
  }

  public static void init(string appId, string[] zoneIds) {
    // The Java side receives a third argument naming the store, picked by Platforms.IsAmazon.
    var storeStr = (Platforms.IsAmazon) ? "amazon" : "google";
    plugin_instance().CallStatic("init_adcolony", new object[] { appId, zoneIds, storeStr });
  }

  public static void enable_logging() {
    plugin_instance().CallStatic("enable_sdk_logging");
  }

  public static void request_interstitial(Hashtable value_table, bool cache) {
    plugin_instance().Call("request_interstitial", new object[] { MiniJsonExtensions.to_json(value_table), cache });
  }

  public static bool has_cached_interstitial(string placement_id) {
    return plugin_instance().Call<bool>("has_cached_interstitial", new object[] { placement_id });
  }

  public static void create_platform_interstitial(Hashtable value_table) {
    plugin_instance().Call("create_platform_interstitial", new object[] { MiniJsonExtensions.to_json(value_table) });
  }
}
