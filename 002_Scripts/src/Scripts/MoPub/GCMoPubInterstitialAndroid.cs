/*
 * Sends interstitial calls to a Java plugin singleton through Unity's JNI wrappers.
 * plugin_instance fetches the singleton once through the Java class's static instance method and
 * caches it, and every public method is a single instance call by name. No JSON is built here:
 * request_interstitial passes the alias, id and cache flag as three separate Java arguments.
 */
using UnityEngine;

public class GCMoPubInterstitialAndroid {
  private static AndroidJavaObject s_plugin;

  private static AndroidJavaObject plugin_instance() {
    if (s_plugin == null) {
      using (var pluginClass = new AndroidJavaClass("com.dalratec.GCMoPubAndroid")) {
        s_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance", new object[0]);
      }
    }

    return s_plugin;
  }

  public static void set_callback_handler(string target) {
    plugin_instance().Call("set_callback_object", new object[] { target });
  }

  public static void init (string appId) {
    plugin_instance().Call("init_interstitial", new object[] { appId });  
  }

  public static void request_interstitial(string placement_alias, string placement_id, bool cache) {
    // The order alias, id, flag must match the Java method's parameters, because the call is
    // resolved by name and argument types at run time.
    plugin_instance().Call("request_interstitial", new object[] { placement_alias, placement_id, cache });
  }

  public static bool has_cached_interstitial(string placement_id) {
    return plugin_instance().Call<bool>("has_cached_interstitial", new object[] { placement_id });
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

  // WARNING FOR DEBUGGING ONLY
  public static void debug_set_forced_provider_name(string provider) {
    // The Java names for the two provider-name debug calls end in _interstitial, so they differ
    // from the C# method names.
    plugin_instance().Call("debug_set_forced_provider_name_interstitial", new object[] { provider });
  }

  public static void debug_clear_forced_provider_name() {
    plugin_instance().Call("debug_clear_forced_provider_name_interstitial");
  }

  public static void debug_set_forced_disable_mopub_internal_ads(bool disable) {
    plugin_instance().Call("debug_set_forced_disable_mopub_internal_ads", new object[] { disable });
  }
}
