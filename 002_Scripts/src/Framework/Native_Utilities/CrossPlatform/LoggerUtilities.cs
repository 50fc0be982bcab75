/*
 * Forwards logging calls unchanged to LoggerUtilities_Android, which sends the level as an int and
 * the message's ToString() to its native plugin; the context argument is not sent.
 */
using UnityEngine;

public class LoggerUtilities
{
    public static void set_log_level(LogLevel level)
    {
       LoggerUtilities_Android.set_log_level(level);
    }

    public static void log_msg(LogLevel level, object message, Object context = null)
    {
       LoggerUtilities_Android.log_msg(level, message, context);
    }

    public static void log_raw(object message, string tag = "")
    {
        LoggerUtilities_Android.log_raw(message, tag);
    }
}
