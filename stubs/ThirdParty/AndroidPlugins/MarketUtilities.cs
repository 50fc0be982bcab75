// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrapper MarketUtilities.cs, not from the
// plugin.
// Stands in for the Java class com.dalratec.MarketUtilities, the game's app-launching plugin. No other app is
// installed on this machine and there is no app store: is_application_installed answers false, and
// launch_application starts nothing (it prints that it could not, as the Java side logs); the game's wrapper
// expects no answer.
using UnityEngine;

namespace com.dalratec
{
	public class MarketUtilities
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.MarketUtilities";

		public MarketUtilities()
		{
		}

		public static bool is_application_installed(string package_name)
		{
			return false;
		}

		public static void launch_application(string package_name, bool open_store_if_missing, bool new_task)
		{
			Debug.Log("MarketUtilities: cannot launch " + package_name + ": it is not installed" + (open_store_if_missing ? " and there is no app store" : string.Empty));
		}
	}
}
