/*
 * Connects C# to a Java plugin singleton through Unity's JNI wrappers, with plugin_instance
 * looking it up once through the Java class's static instance method and caching it.
 * set_callback_handler and init are made as static Java calls on that object's class. The
 * requests, cache check, back-button, stop, destroy, logging and create_platform_incentivized
 * calls are instance calls, with Hashtables sent as JSON from MiniJsonExtensions.to_json.
 */
using System.Collections;
using UnityEngine;

public class GCVungleIncentivizedAndroid {
  private static AndroidJavaObject s_plugin;

  private static AndroidJavaObject plugin_instance() {
    if (s_plugin == null) {
      using (var pluginClass = new AndroidJavaClass("com.dalratec.GCVungleAndroid")) {
        s_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance", new object[0]);
      }
    }

    return s_plugin;
  }

  public static void set_callback_handler(string target) {
    plugin_instance().CallStatic("set_callback_object", new object[] { target });
  }

  public static void init (string appId) {
    plugin_instance().CallStatic("init", new object[] {appId});
  }

  public static void request_incentivized(Hashtable value_table, bool cache) {
    plugin_instance().Call("request_incentivized", new object[] { MiniJsonExtensions.to_json(value_table), cache });
  }

  public static bool has_cached_incentivized() {
    // The call passes no arguments, so the Java method must take none, and it returns a single
    // bool for the plugin.
    return plugin_instance().Call<bool>("has_cached_incentivized");
  }

  public static void back_button_pressed() {
    plugin_instance().Call("back_button_pressed");
  }
  
  public static void stop() {
    plugin_instance().Call("stop");
  }
  
  public static void destroy() {
    plugin_instance().Call("destroy");
  }

  public static void unpaused() {
  }

  public static void create_platform_incentivized(Hashtable value_table) {
    plugin_instance().Call("create_platform_incentivized", new object[] { MiniJsonExtensions.to_json(value_table) });
  }

  public static void enable_sdk_logging() {
    plugin_instance().Call("enable_sdk_logging");
  }
}
