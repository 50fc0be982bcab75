// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from AdMob or the plugin.
// Stands in for the Java class com.dalratec.GCAdMobAndroid, the game's AdMob plugin (interstitials and banners),
// reached through GCAdMobInterstitialAndroid.cs and GCAdMobBanner.cs. Ads fill when requested and report back as
// AdNetworkPlugin describes; has_cached_interstitial is asked with the ad unit id (GC_PROVIDER_ID); an enabled banner
// reports loaded (and again on banner_next).
namespace com.dalratec
{
	public class GCAdMobAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCAdMobAndroid";

		private static readonly GCAdMobAndroid s_instance = new GCAdMobAndroid();

		private GCAdMobAndroid() : base("AdMob")
		{
		}

		public static GCAdMobAndroid instance()
		{
			return s_instance;
		}

		public void set_callback_object(string game_object_name)
		{
			callback_object_set(game_object_name);
		}

		public void enable_test_mode()
		{
		}

		public void init_interstitial(string unit_id)
		{
		}

		public void request_interstitial(string json, bool cache)
		{
			ad_request(AdKind.Interstitial, request_from_json(json), cache);
		}

		public bool has_cached_interstitial(string unit_id)
		{
			return ad_is_cached(AdKind.Interstitial, unit_id);
		}

		public void create_platform_interstitial(string json)
		{
			ad_fill(AdKind.Interstitial, request_from_json(json));
		}

		public void unpaused_interstitial()
		{
		}

		public void init_banner(string unit_id)
		{
		}

		public void use_smart_banners(bool enable)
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
