using UnityEngine;

/// <summary>
/// Now C# wrappers for the Android Logger.
/// </summary>
public class LoggerUtilities_Android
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
                s_plugin = new AndroidJavaObject("com.dalratec.Logger");
            }

            return s_plugin;
        }
    }
    
    public static void set_log_level(LogLevel level)
    {
        Instance.CallStatic("set_log_level", (int) level);
    }

    public static void log_msg(LogLevel level, object message, Object context = null)
    {
        // Only the message text is sent to Java; context is not passed on, and a null message
        // throws before the call.
        Instance.CallStatic("log_msg", (int) level, message.ToString());
    }

    public static void log_raw(object message, string tag = "")
    {
        Instance.CallStatic("log_raw", message.ToString(), tag);
    }
}
