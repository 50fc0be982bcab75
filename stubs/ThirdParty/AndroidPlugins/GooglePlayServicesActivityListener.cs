// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrapper GooglePlayServices.cs, not from the
// plugin.
// Stands in for the Java class com.dalratec.GooglePlayServicesActivityListener, the game's Google Play services check.
// Google Play is not available on this machine: is_google_play_available answers false; the user was never asked to
// install it, so has_user_declined_install answers false.
namespace com.dalratec
{
	public class GooglePlayServicesActivityListener
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.GooglePlayServicesActivityListener";

		public static bool is_google_play_available()
		{
			return false;
		}

		public static bool has_user_declined_install()
		{
			return false;
		}
	}
}
