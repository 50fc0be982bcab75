// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from MoPub or the plugin.
// Stands in for the Java class com.dalratec.GCMoPubAndroid, the game's MoPub plugin (interstitials, rewarded videos
// and banners), reached through GCMoPubInterstitialAndroid.cs, GCMoPubIncentivized.cs and GCMoPubBanner.cs. Ads fill
// when requested and report back as AdNetworkPlugin describes. MoPub is given the placement alias and its ad unit id
// (no JSON): has_cached_* is asked with the ad unit id, and events are reported as "MoPub_" + the placement alias.
// The debug calls (forced provider name, forced disabling of MoPub's own ads) are accepted and change nothing here,
// as no other network serves through MoPub.
namespace com.dalratec
{
	public class GCMoPubAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCMoPubAndroid";

		private static readonly GCMoPubAndroid s_instance = new GCMoPubAndroid();

		private GCMoPubAndroid() : base("MoPub")
		{
		}

		public static GCMoPubAndroid instance()
		{
			return s_instance;
		}

		public void set_callback_object(string game_object_name)
		{
			callback_object_set(game_object_name);
		}

		public void init_interstitial(string unit_id)
		{
		}

		public void request_interstitial(string placement_alias, string unit_id, bool cache)
		{
			ad_request(AdKind.Interstitial, request_from_ids(placement_alias, placement_alias, unit_id), cache);
		}

		public bool has_cached_interstitial(string unit_id)
		{
			return ad_is_cached(AdKind.Interstitial, unit_id);
		}

		public void unpaused_interstitial()
		{
		}

		public void init_incentivized()
		{
		}

		public void request_incentivized(string placement_alias, string unit_id, bool cache)
		{
			ad_request(AdKind.Incentivized, request_from_ids(placement_alias, placement_alias, unit_id), cache);
		}

		public bool has_cached_incentivized(string unit_id)
		{
			return ad_is_cached(AdKind.Incentivized, unit_id);
		}

		public void unpaused_incentivized()
		{
		}

		public void init_banner(string unit_id)
		{
		}

		public void banner_enable(int refresh_seconds, int position)
		{
			banner_enable_ad(refresh_seconds, position);
		}

		public void banner_show()
		{
			banner_visible_set(true);
		}

		public void banner_hide()
		{
			banner_visible_set(false);
		}

		public void banner_next()
		{
			banner_next_ad();
		}

		public void banner_disable()
		{
			banner_disable_ad();
		}

		public void stop()
		{
		}

		public void destroy()
		{
			ads_clear();
		}

		public void debug_set_forced_provider_name_interstitial(string provider)
		{
		}

		public void debug_clear_forced_provider_name_interstitial()
		{
		}

		public void debug_set_forced_provider_name_incentivized(string provider)
		{
		}

		public void debug_clear_forced_provider_name_incentivized()
		{
		}

		public void debug_set_forced_provider_name_banner(string provider)
		{
		}

		public void debug_clear_forced_provider_name_banner()
		{
		}

		public void debug_set_forced_disable_mopub_internal_ads(bool disable)
		{
		}
	}
}
