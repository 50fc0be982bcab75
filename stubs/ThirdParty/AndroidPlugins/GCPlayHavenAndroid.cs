// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrappers, not from PlayHaven or the plugin.
// Stands in for the Java class com.dalratec.GCPlayHavenAndroid, the game's PlayHaven plugin (interstitials), reached
// through GCPlayHaven.cs. cache_interstitial fills, show_interstitial shows (filling first if needed), reporting back
// as AdNetworkPlugin describes under "PlayHaven_" + the placement id; has_cached_interstitial is asked with the
// placement id.
namespace com.dalratec
{
	public class GCPlayHavenAndroid : AdNetworkPlugin
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GCPlayHavenAndroid";

		private static readonly GCPlayHavenAndroid s_instance = new GCPlayHavenAndroid();

		private GCPlayHavenAndroid() : base("PlayHaven")
		{
		}

		public static GCPlayHavenAndroid instance()
		{
			return s_instance;
		}

		public void set_callback_object(string game_object_name)
		{
			callback_object_set(game_object_name);
		}

		public void init(string secret, string token)
		{
		}

		public void cache_interstitial(string placement_alias, string placement_id)
		{
			ad_fill(AdKind.Interstitial, request_from_ids(placement_alias, placement_id, placement_id));
		}

		public void show_interstitial(string placement_alias, string placement_id)
		{
			ad_show(AdKind.Interstitial, request_from_ids(placement_alias, placement_id, placement_id));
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
