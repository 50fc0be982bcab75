/*
 * Static facade for an interstitial ad plugin that forwards each call, with the same arguments, to
 * GCChartboostInterstitialAndroid. It holds no state and adds no checks; every method, including
 * back_button_pressed and the stop, unpaused and destroy calls, is a one-line hand-off.
 */
using System.Collections;
using UnityEngine;
 
public class GCChartboostInterstitial {
  public static void set_callback_handler (string target) {
    GCChartboostInterstitialAndroid.set_callback_handler(target);
  }
 
  public static void init(string appId, string appSignature) {
    GCChartboostInterstitialAndroid.init(appId, appSignature);
  }

  public static void request_interstitial(Hashtable value_table, bool cache) {
    GCChartboostInterstitialAndroid.request_interstitial(value_table, cache);
  }

  /// <summary>
  /// Answers for one placement id, with the result coming straight from the Java side.
  /// </summary>
  public static bool has_cached_interstitial(string placement_id) {
    return GCChartboostInterstitialAndroid.has_cached_interstitial(placement_id);
  }

  public static void back_button_pressed() {
    GCChartboostInterstitialAndroid.back_button_pressed();
  }
  
  public static void stop() {
    GCChartboostInterstitialAndroid.stop();
  }
  
  public static void destroy() {
    GCChartboostInterstitialAndroid.destroy();
  }

  public static void unpaused() {
    GCChartboostInterstitialAndroid.unpaused();
  }

  public static void create_platform_interstitial(Hashtable value_table) {
    GCChartboostInterstitialAndroid.create_platform_interstitial(value_table);
  }

  public static void enable_sdk_logging() {
    GCChartboostInterstitialAndroid.enable_sdk_logging();
  }
}
