/*
 * Static facade for an interstitial ad plugin; each method hands its arguments unchanged to
 * GCFacebookANInterstitialAndroid. init takes no parameters, unlike its siblings. Placement data
 * from C# therefore travels only in the Hashtable given to request_interstitial or
 * create_platform_interstitial and in the id given to has_cached_interstitial.
 */
using System.Collections;
using UnityEngine;
 
public class GCFacebookANInterstitial {
  public static void set_callback_handler (string target) {
    GCFacebookANInterstitialAndroid.set_callback_handler(target);
  }

  public static void enable_test_mode() {
    GCFacebookANInterstitialAndroid.enable_test_mode();
  }
 
  public static void init() {
    GCFacebookANInterstitialAndroid.init();
  }

  public static void request_interstitial(Hashtable map, bool cache) {
    GCFacebookANInterstitialAndroid.request_interstitial(map, cache);
  }

  public static bool has_cached_interstitial(string placement_id) {
    return GCFacebookANInterstitialAndroid.has_cached_interstitial(placement_id);
  }

  public static void unpaused() {
    GCFacebookANInterstitialAndroid.unpaused();
  }

  public static void stop() {
    GCFacebookANInterstitialAndroid.stop();
  }
    
  public static void destroy() {
    GCFacebookANInterstitialAndroid.destroy();
  }

  public static void create_platform_interstitial(Hashtable value_table) {
    GCFacebookANInterstitialAndroid.create_platform_interstitial(value_table);
  }
}
