using UnityEngine;

/// <summary>
/// Simple interface for notification/message handing on the android platform:
/// - i.e. outgoing push notification support, c2dm, etc.
/// </summary>
///
/// 
/// === IMPORTANT !
/// 
/// In order to add permission for sending broadcasts for SDK > 17, you must add the following permissions 
/// and broadcast receiver snippets to the manifest xml file.  Note that this is _not_ required for SDK < 18, and
/// Application receivers for local broadcast messages still function on SDK >= 18
/// 
///    <permission android:name="com.dalratec.permissions.BROADCAST_PERMISSION" android:protectionLevel="normal"></permission>
//
// Note: this is only required for recieving the custom broadcasts --
//<receiver android:name="com.dalratec.AndroidBroadcastHandlerListener" android:permission="com.dalratec.permissions.BROADCAST_PERMISSION">
//  <intent-filter>
//   <action android:name="com.dalratec.intent_action_handler_0" />
// </intent-filter>
//</receiver>
public class AndroidBroadcastHandler
{    
    // Static (singleton style) plugin instance..
    static AndroidJavaObject s_plugin = null;
    /// <summary>
    /// Built on first access and then cached for the life of the process. The Java object is
    /// constructed, its static "instance" method is called, and the object that method returns is
    /// the one kept and used.
    /// </summary>
    static AndroidJavaObject Instance
    {
        get
        {
            if (s_plugin == null)
            {
                // Create a singleton instance of our plugin..
                s_plugin = new AndroidJavaObject("com.dalratec.AndroidBroadcastHandler").CallStatic<AndroidJavaObject>("instance");
            }
            return s_plugin;
        }
    }

    // Add a broadcast intent filter to recieve the specified 'intent_action'
    public static void add_intent_receiver(string intent_action, string target_game_object, string target_method, bool single_use=true )
    {
        // single_use defaults to true. The intent action, target object name and method name are
        // handed to the plugin as they are, with no checks on this side.
        Instance.Call("add_intent_receiver", intent_action, target_game_object, target_method, single_use);
    }

    // Broadcast intent for recievers..
    public static void broadcast_intent(string intent, string json_data)
    {
        // json_data travels as a plain string and is not validated or parsed here.
        Instance.Call("broadcast_intent", intent, json_data);        
    }
}
