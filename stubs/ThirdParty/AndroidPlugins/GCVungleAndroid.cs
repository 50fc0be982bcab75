// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from Vungle or the plugin.
// Stands in for the Java class com.dalratec.GCVungleAndroid, the game's Vungle plugin (rewarded videos), reached
// through GCVungleIncentivizedAndroid.cs. Ads fill when requested and report back as AdNetworkPlugin describes;
// has_cached_incentivized() asks whether any video is cached. As the SDK caches a video on its own once started (and
// the next after each one played), init caches one, which the shows (filling their own) leave cached.
namespace com.dalratec
{
	public class GCVungleAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCVungleAndroid";

		private static readonly GCVungleAndroid s_instance = new GCVungleAndroid();

		private GCVungleAndroid() : base("Vungle")
		{
		}

		public static GCVungleAndroid instance()
		{
			return s_instance;
		}

		public static void set_callback_object(string game_object_name)
		{
			s_instance.callback_object_set(game_object_name);
		}

		public static void init(string app_id)
		{
			s_instance.ad_fill(AdKind.Incentivized, s_instance.request_from_ids("", "", "Vungle"));
		}

		public void enable_sdk_logging()
		{
			logging_set(true);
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

		/// <summary>The back button closes a playing video; none stays open here.</summary>
		public void back_button_pressed()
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
