// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from InMobi or the plugin.
// Stands in for the Java class com.dalratec.GCInMobiAndroid, the game's InMobi plugin (interstitials, rewarded videos
// and banners), reached through GCInMobiInterstitialAndroid.cs, GCInMobiIncentivized.cs and GCInMobiBanner.cs. Ads
// fill when requested and report back as AdNetworkPlugin describes; has_cached_* is asked with the placement id
// (GC_PROVIDER_ID); an enabled banner reports loaded (and again on banner_next).
namespace com.dalratec
{
	public class GCInMobiAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCInMobiAndroid";

		private static readonly GCInMobiAndroid s_instance = new GCInMobiAndroid();

		private GCInMobiAndroid() : base("InMobi")
		{
		}

		public static GCInMobiAndroid instance()
		{
			return s_instance;
		}

		public void set_callback_object(string game_object_name)
		{
			callback_object_set(game_object_name);
		}

		public void enable_sdk_logging()
		{
			logging_set(true);
		}

		public void enable_sdk_logging_banner()
		{
			logging_set(true);
		}

		public void enable_test_mode()
		{
		}

		public void init_interstitial(string account_id)
		{
		}

		public void request_interstitial(string json, bool cache)
		{
			ad_request(AdKind.Interstitial, request_from_json(json), cache);
		}

		public bool has_cached_interstitial(string placement_id)
		{
			return ad_is_cached(AdKind.Interstitial, placement_id);
		}

		public void create_platform_interstitial(string json)
		{
			ad_fill(AdKind.Interstitial, request_from_json(json));
		}

		public void unpaused_interstitial()
		{
		}

		public void init_incentivized(string account_id)
		{
		}

		public void request_incentivized(string json, bool cache)
		{
			ad_request(AdKind.Incentivized, request_from_json(json), cache);
		}

		public bool has_cached_incentivized(string placement_id)
		{
			return ad_is_cached(AdKind.Incentivized, placement_id);
		}

		public void create_platform_incentivized(string json)
		{
			ad_fill(AdKind.Incentivized, request_from_json(json));
		}

		public void init_banner(string account_id, string placement_id)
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

		public void create_platform_banner(string json)
		{
			banner_load(request_from_json(json).provider_name);
		}

		public void stop()
		{
		}

		public void destroy()
		{
			ads_clear();
		}
	}
}
