// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from Facebook or the plugin.
// Stands in for the Java class com.dalratec.GCFacebookANAndroid, the game's Facebook Audience Network plugin
// (interstitials), reached through GCFacebookANInterstitialAndroid.cs. Ads fill when requested and report back as
// AdNetworkPlugin describes; has_cached_interstitial is asked with the placement id (GC_PROVIDER_ID).
namespace com.dalratec
{
	public class GCFacebookANAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCFacebookANAndroid";

		private static readonly GCFacebookANAndroid s_instance = new GCFacebookANAndroid();

		private GCFacebookANAndroid() : base("FacebookAN")
		{
		}

		public static GCFacebookANAndroid instance()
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

		public void init_facebook_audience_network()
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

		public void stop()
		{
		}

		public void destroy()
		{
			ads_clear();
		}
	}
}
