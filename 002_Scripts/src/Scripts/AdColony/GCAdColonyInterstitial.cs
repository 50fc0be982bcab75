/*
 * Gives one-time startup and request gating for an interstitial ad plugin and passes its calls on
 * to GCAdColonyInterstitialAndroid. The static flag set by init decides whether
 * request_interstitial reaches the Android side, while has_cached_interstitial and
 * create_platform_interstitial go through without that check.
 */
using System.Collections;
using UnityEngine;
 
public class GCAdColonyInterstitial {
  private static bool s_initialized = false;

  public static void set_callback_handler (string target) {
    GCAdColonyInterstitialAndroid.set_callback_handler(target);
  }
 
  public static void init(string appId, string[] zoneIds) {
    // A second init, even with other zone ids, is skipped, so the ids from the first call stay in
    // effect.
    if (!s_initialized) {
      GCAdColonyInterstitialAndroid.init(appId, zoneIds);
      s_initialized = true;
    }
  }

  public static void enable_logging() {
    GCAdColonyInterstitialAndroid.enable_logging();
  }

  public static void request_interstitial(Hashtable value_table, bool cache) {
    if (s_initialized) {
      GCAdColonyInterstitialAndroid.request_interstitial(value_table, cache);
    }
  }

  public static bool has_cached_interstitial(string placement_id) {
    return GCAdColonyInterstitialAndroid.has_cached_interstitial(placement_id);
  }

  public static void create_platform_interstitial(Hashtable value_table) {
    GCAdColonyInterstitialAndroid.create_platform_interstitial(value_table);
  }
}
