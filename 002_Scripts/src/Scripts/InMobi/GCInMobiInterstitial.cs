/*
 * Static facade for an interstitial ad plugin that forwards each call unchanged to
 * GCInMobiInterstitialAndroid. It holds no state, so init with an account id, the logging and
 * test-mode switches, requests, cache checks and the stop, unpaused and destroy calls all go
 * through in whatever order the caller makes them.
 */
using System.Collections;
using UnityEngine;
 
public class GCInMobiInterstitial {
  public static void set_callback_handler (string target) {
    GCInMobiInterstitialAndroid.set_callback_handler(target);
  }

  public static void enable_sdk_logging() {
    GCInMobiInterstitialAndroid.enable_sdk_logging();
  }

  public static void enable_test_mode() {
    GCInMobiInterstitialAndroid.enable_test_mode();
  }
 
  public static void init(string account_id) {
    GCInMobiInterstitialAndroid.init(account_id);
  }

  public static void request_interstitial(Hashtable value_table, bool cache) {
    GCInMobiInterstitialAndroid.request_interstitial(value_table, cache);
  }

  /// <summary>
  /// Returns whatever the Java side reports for that placement id, since no local cache is kept
  /// here.
  /// </summary>
  public static bool has_cached_interstitial(string placement_id) {
    return GCInMobiInterstitialAndroid.has_cached_interstitial(placement_id);
  }

  public static void unpaused() {
    GCInMobiInterstitialAndroid.unpaused();
  }

  public static void stop() {
    GCInMobiInterstitialAndroid.stop();
  }
    
  public static void destroy() {
    GCInMobiInterstitialAndroid.destroy();
  }

  public static void create_platform_interstitial(Hashtable value_table) {
    GCInMobiInterstitialAndroid.create_platform_interstitial(value_table);
  }
}
