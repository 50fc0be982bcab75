using UnityEngine;

/// <summary>
/// Class that wraps native functionality for Google Play services
/// </summary>
public class GooglePlayServices
{
    /// <summary>
    /// The method names below must match static methods on this Java class.
    /// </summary>
    private const string CLASS_NAME = "com.dalratec.GooglePlayServicesActivityListener";
    private const string IS_AVAILABLE_METHOD_NAME = "is_google_play_available";
    private const string HAS_DECLINED_INSTALL_METHOD_NAME = "has_user_declined_install";

    private static AndroidJavaClass s_plugin_class = null;

    /// <summary>
    /// Is Google Play services installed?
    /// </summary>
    public bool IsInstalled
    {
        // Each read makes a fresh native call; the result is not cached.
        get { return ClassInstance.CallStatic<bool>(IS_AVAILABLE_METHOD_NAME); }
    }

    /// <summary>
    /// Has the user declined to install Google Play services?
    /// </summary>
    public bool HasUserDeclinedInstall
    {
        get { return ClassInstance.CallStatic<bool>(HAS_DECLINED_INSTALL_METHOD_NAME); }
    }

    /// <summary>
    /// Instance of Google Play services java class.
    /// </summary>
    private static AndroidJavaClass ClassInstance
    {
        // The Java class handle is created once and shared, and only works on Android.
        get
        {
            if (s_plugin_class == null)
            {
                s_plugin_class = new AndroidJavaClass(CLASS_NAME);
            }

            return s_plugin_class;
        }
    }
}
