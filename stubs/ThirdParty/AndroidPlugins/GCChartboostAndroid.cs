// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from Chartboost or the plugin.
// Stands in for the Java class com.dalratec.GCChartboostAndroid, the game's Chartboost plugin (interstitials and
// rewarded videos), reached through GCChartboostInterstitialAndroid.cs and GCChartboost.cs. Ads fill when requested
// and report back as AdNetworkPlugin describes; has_cached_* is asked with the placement id (GC_PROVIDER_ID).
namespace com.dalratec
{
	public class GCChartboostAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCChartboostAndroid";

		private static readonly GCChartboostAndroid s_instance = new GCChartboostAndroid();

		private GCChartboostAndroid() : base("Chartboost")
		{
		}

		public static GCChartboostAndroid instance()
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

		/// <summary>The back button closes a showing ad; none stays open here.</summary>
		public void back_button_pressed()
		{
		}

		public void unpaused_interstitial()
		{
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
