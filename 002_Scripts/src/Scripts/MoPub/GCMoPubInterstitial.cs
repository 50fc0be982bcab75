/*
 * Static facade for an interstitial plugin that forwards calls to GCMoPubInterstitialAndroid.
 * Unlike the sibling wrappers, it takes the placement alias and id as plain strings instead of a
 * Hashtable. It also adds debug calls that force a provider name, clear it again, or set a
 * forced-disable flag for internal ads.
 */
using UnityEngine;
 
public class GCMoPubInterstitial {
  public static void set_callback_handler (string target) {
    GCMoPubInterstitialAndroid.set_callback_handler(target);
  }
 
  public static void init(string appId) {
    GCMoPubInterstitialAndroid.init(appId);
  }

  public static void set_auto_cache_interstitials(bool cache) {

  }

  public static void request_interstitial(string placement_alias, string placement_id, bool cache) {
    GCMoPubInterstitialAndroid.request_interstitial(placement_alias, placement_id, cache);
  }

  public static bool has_cached_interstitial(string placement_id) {
    return GCMoPubInterstitialAndroid.has_cached_interstitial(placement_id);
  }

  public static void unpaused() {
    GCMoPubInterstitialAndroid.unpaused();
  }

  public static void stop() {
    GCMoPubInterstitialAndroid.stop();
  }
    
  public static void destroy() {
    GCMoPubInterstitialAndroid.destroy();
  }

  public static void debug_set_forced_provider_name(string provider) {
    GCMoPubInterstitialAndroid.debug_set_forced_provider_name(provider);
  }

  /// <summary>
  /// Counterpart to debug_set_forced_provider_name, which reaches a separate Java method.
  /// </summary>
  public static void debug_clear_forced_provider_name() {
    GCMoPubInterstitialAndroid.debug_clear_forced_provider_name();
  }

  public static void debug_set_forced_disable_mopub_internal_ads(bool disable) {
    GCMoPubInterstitialAndroid.debug_set_forced_disable_mopub_internal_ads(disable);
  }
}
