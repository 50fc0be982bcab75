/*
 * Offers app-store helpers through a lazily created Android plugin: launching an app and checking
 * whether a package is installed. The update-check calls do no checking here; they report failure,
 * do nothing, or return null.
 */
using UnityEngine;

public class MarketUtilities
{
	#region Android Plugins
	/// <summary>
	/// The running instance of the Android Plugin.
	/// </summary>
	private static AndroidJavaObject s_plugin = null;
	private static AndroidJavaObject Instance
	{
		get
		{
			// create new plugin instance as necessary
			if (s_plugin == null)
			{
				s_plugin = new AndroidJavaObject("com.dalratec.MarketUtilities");
			}

			return s_plugin;
		}
	}

	public static void launch_application(string package_name, string market_url)
	{
		Instance.CallStatic("launch_application", package_name, true, false);
	}

	public static bool is_application_installed(string package_name)
	{
		return Instance.CallStatic<bool>("is_application_installed", package_name);
	}
	#endregion // Android Plugins

	#region App Update Support
	public static void perform_update_check()
	{
		// The failure message goes out only when a callback manager instance exists; otherwise
		// nothing is reported.
		if (NativeUtilitiesCallbackManager.Instance != null)
		{
			NativeUtilitiesCallbackManager.Instance.SendMessage("versionCheckFailed", "Update checking not currently supported on Android!");
		}
	}

	public static void set_use_native_update_dialog(bool should_use_native_dialog)
   {}
	public static string get_ignored_version()
	{
		return null;
	}

	public static void reset_ignored_version()
	{}
	#endregion // App Update Support
}
