using UnityEngine;

/// <summary>
/// Now C# wrappers for the Android Automation functionality.
/// </summary>
public class AutomationUtilities
{
    /// <summary>
    /// The running instance of the Android Plugin.
    /// </summary>
    private static AndroidJavaObject s_plugin = null;
    /// <summary>
    /// Created on first use and reused by every later call.
    /// </summary>
    private static AndroidJavaObject Instance
    {
        get
        {
            // create new plugin instance as necessary
            if (s_plugin == null)
            {
                s_plugin = new AndroidJavaObject("com.dalratec.AutomationUtilities");
            }

            return s_plugin;
        }
    }

    /// <summary>
    /// The Java method invoked is simulate_back_button, which receives the flag as its argument.
    /// </summary>
    public static void set_automation_interstitial_dismissal(bool auto_dismiss)
    {
        Instance.CallStatic("simulate_back_button", auto_dismiss);
    }
}
