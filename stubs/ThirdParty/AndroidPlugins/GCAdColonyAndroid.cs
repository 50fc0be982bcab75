// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from AdColony or the plugin.
// Stands in for the Java class com.dalratec.GCAdColonyAndroid, the game's AdColony plugin (interstitials and
// rewarded videos), reached through GCAdColonyInterstitialAndroid.cs and GCAdColonyIncentivized.cs. Ads fill when
// requested and report back as AdNetworkPlugin describes; has_cached_* is asked with the zone id (GC_PROVIDER_ID).
namespace com.dalratec
{
	public class GCAdColonyAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCAdColonyAndroid";

		private static readonly GCAdColonyAndroid s_instance = new GCAdColonyAndroid();

		private GCAdColonyAndroid() : base("AdColony")
		{
		}

		public static GCAdColonyAndroid instance()
		{
			return s_instance;
		}

		public static void set_callback_object(string game_object_name)
		{
			s_instance.callback_object_set(game_object_name);
		}

		public static void init_adcolony(string app_id, string[] zone_ids, string store)
		{
		}

		public static void enable_sdk_logging()
		{
			s_instance.logging_set(true);
		}

		public void request_interstitial(string json, bool cache)
		{
			ad_request(AdKind.Interstitial, request_from_json(json), cache);
		}

		public bool has_cached_interstitial(string zone_id)
		{
			return ad_is_cached(AdKind.Interstitial, zone_id);
		}

		public void create_platform_interstitial(string json)
		{
			ad_fill(AdKind.Interstitial, request_from_json(json));
		}

		public void request_incentivized(string json, bool cache)
		{
			ad_request(AdKind.Incentivized, request_from_json(json), cache);
		}

		public bool has_cached_incentivized(string zone_id)
		{
			return ad_is_cached(AdKind.Incentivized, zone_id);
		}

		public void create_platform_incentivized(string json)
		{
			ad_fill(AdKind.Incentivized, request_from_json(json));
		}
	}
}
