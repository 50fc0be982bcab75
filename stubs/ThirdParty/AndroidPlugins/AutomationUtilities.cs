// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrapper AutomationUtilities.cs, not from the
// plugin.
// Stands in for the Java class com.dalratec.AutomationUtilities, the game's test-automation plugin:
// simulate_back_button(bool) asks that interstitials be dismissed by a simulated back press; nothing to do here, the ad
// stand-ins dismiss every ad by themselves anyway.
namespace com.dalratec
{
	public class AutomationUtilities
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.AutomationUtilities";

		public AutomationUtilities()
		{
		}

		public static void simulate_back_button(bool auto_dismiss)
		{
		}
	}
}
