// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrapper AutomationUtilities.cs, not from the
// plugin.
// Stands in for the Java class com.dalratec.AutomationUtilities, the game's test-automation plugin:
// simulate_back_button(bool) sets whether interstitials are dismissed by a simulated back press. It is kept
// (is_auto_dismissing_interstitials); the ad stand-ins dismiss every ad by themselves anyway.
namespace com.dalratec
{
	public class AutomationUtilities
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.AutomationUtilities";

		private static bool s_auto_dismiss = false;

		public AutomationUtilities()
		{
		}

		public static void simulate_back_button(bool auto_dismiss)
		{
			s_auto_dismiss = auto_dismiss;
		}

		internal static void reset()
		{
			s_auto_dismiss = false;
		}

		public static bool is_auto_dismissing_interstitials()
		{
			return s_auto_dismiss;
		}
	}
}
