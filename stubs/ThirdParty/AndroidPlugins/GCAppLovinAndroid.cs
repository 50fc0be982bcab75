// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from AppLovin or the plugin.
// Stands in for the Java class com.dalratec.GCAppLovinAndroid, the game's AppLovin plugin (interstitials and rewarded
// videos), reached through GCAppLovin.cs. Ads fill when requested and report back as AdNetworkPlugin describes;
// has_cached_*() asks whether any ad of that kind is cached.
namespace com.dalratec
{
	public class GCAppLovinAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCAppLovinAndroid";

		private static readonly GCAppLovinAndroid s_instance = new GCAppLovinAndroid();

		private GCAppLovinAndroid() : base("AppLovin")
		{
		}

		public static GCAppLovinAndroid instance()
		{
			return s_instance;
		}

		public static void set_callback_object(string game_object_name)
		{
			s_instance.callback_object_set(game_object_name);
		}

		public static void init_applovin()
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

		public bool has_cached_interstitial()
		{
			return ad_any_cached(AdKind.Interstitial);
		}

		public void create_platform_interstitial(string json)
		{
			ad_fill(AdKind.Interstitial, request_from_json(json));
		}

		public void request_incentivized(string json, bool cache)
		{
			ad_request(AdKind.Incentivized, request_from_json(json), cache);
		}

		public bool has_cached_incentivized()
		{
			return ad_any_cached(AdKind.Incentivized);
		}

		public void create_platform_incentivized(string json)
		{
			ad_fill(AdKind.Incentivized, request_from_json(json));
		}
	}
}
