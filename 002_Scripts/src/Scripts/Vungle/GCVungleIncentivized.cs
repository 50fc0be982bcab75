/*
 * Static facade for incentivized ads that forwards each call, with its arguments, to
 * GCVungleIncentivizedAndroid and keeps no state or checks. Unlike the interstitial wrappers,
 * has_cached_incentivized takes no placement id. It therefore gives one yes or no for the plugin
 * rather than an answer for each placement.
 */
using System.Collections;
using UnityEngine;
 
public class GCVungleIncentivized {
  public static void set_callback_handler (string target) {
    GCVungleIncentivizedAndroid.set_callback_handler(target);
  }
 
  public static void init(string appId) {
    GCVungleIncentivizedAndroid.init(appId);
  }

  public static void request_incentivized(Hashtable value_table, bool cache) {
    GCVungleIncentivizedAndroid.request_incentivized(value_table, cache);
  }

  public static bool has_cached_incentivized() {
    return GCVungleIncentivizedAndroid.has_cached_incentivized();
  }

  public static void back_button_pressed() {
    GCVungleIncentivizedAndroid.back_button_pressed();
  }
  
  public static void stop() {
    GCVungleIncentivizedAndroid.stop();
  }
  
  public static void destroy() {
    GCVungleIncentivizedAndroid.destroy();
  }

  public static void unpaused() {
    GCVungleIncentivizedAndroid.unpaused();
  }

  public static void create_platform_incentivized(Hashtable value_table) {
    GCVungleIncentivizedAndroid.create_platform_incentivized(value_table);
  }

  public static void enable_sdk_logging() {
    GCVungleIncentivizedAndroid.enable_sdk_logging();
  }
}
