/*
 * Collects results that the Android native layer reports as string messages and turns them into
 * typed C# events. Each public static event forwards add and remove to a private delegate field on
 * one persistent component, which the Instance property finds or creates on first use. The private
 * handlers each take one string and parse it where needed, either JSON into a Hashtable or a
 * permission code into an int. They invoke the matching delegate only if it has subscribers. Apart
 * from one handler passing a parse error to another, nothing in this class calls the handlers;
 * they are the entry points for the native side.
 */
using System.Collections;
using UnityEngine;

// CALLBACK MANAGER
//  This is the receptacle of all Android results, hooked up to the private methods below.
//
//  To subscribe to these results:
//  the event will fire for every registered listener:
//  NativeUtilitiesCallbackManager.OnVersionCheckFailed += failed_callback;
// 
public class NativeUtilitiesCallbackManager : MonoBehaviour
{
    #region Events
    // Version Checking
    public static event System.Action<string> OnVersionCheckFailed
    {
        // Subscribing or unsubscribing goes through Instance, so either one creates the handler
        // GameObject if it does not exist yet; every event below follows the same pattern.
        add { Instance.on_version_check_failed += value; }
        remove { Instance.on_version_check_failed -= value; }
    }

    public static event System.Action OnVersionCheckNoNewVersion
    {
        add { Instance.on_version_check_no_new_version += value; }
        remove { Instance.on_version_check_no_new_version -= value; }
    }

    /// <summary>
    /// Subscribers receive a VersionDetails built in versionCheckNewVersionAvailable; a JSON parse
    /// failure there is reported through OnVersionCheckFailed instead.
    /// </summary>
    public static event System.Action<VersionDetails> OnVersionCheckNewVersionAvailable
    {
        add { Instance.on_version_check_new_version_available += value; }
        remove { Instance.on_version_check_new_version_available -= value; }
    }

    public static event System.Action<bool> OnVersionCheckDidShowNativeDialog
    {
        add { Instance.on_version_check_did_show_native_dialog += value; }
        remove { Instance.on_version_check_did_show_native_dialog -= value; }
    }

    public static event System.Action<string> OnVersionCheckUserAttemptedDownload
    {
        add { Instance.on_version_check_user_attempted_download += value; }
        remove { Instance.on_version_check_user_attempted_download -= value; }
    }

    public static event System.Action<string> OnVersionCheckUserRequestedReminder
    {
        add { Instance.on_version_check_user_requested_reminder += value; }
        remove { Instance.on_version_check_user_requested_reminder -= value; }
    }

    public static event System.Action<string> OnVersionCheckUserIgnoredUpdate
    {
        add { Instance.on_version_check_user_ignored_update += value; }
        remove { Instance.on_version_check_user_ignored_update -= value; }
    }

    // Permissions
    public static event System.Action<CyleBex.NativeUtilities.AndroidDangerousPermissions> OnRequestPermissionsResultGranted
    {
        add { Instance.on_request_permissions_result_granted += value; }
        remove { Instance.on_request_permissions_result_granted -= value; }
    }

    public static event System.Action<CyleBex.NativeUtilities.AndroidDangerousPermissions> OnRequestPermissionsResultDenied
    {
        add { Instance.on_request_permissions_result_denied += value; }
        remove { Instance.on_request_permissions_result_denied -= value; }
    }
    #endregion

    #region Android-to-C# Event Bridge
    /// <summary>
    /// Backing delegates for the static events; each stays null until something subscribes, which
    /// is why every handler checks for null before invoking.
    /// </summary>
    private System.Action<string> on_version_check_failed;
    private System.Action on_version_check_no_new_version;
    private System.Action<VersionDetails> on_version_check_new_version_available;
    private System.Action<bool> on_version_check_did_show_native_dialog;
    private System.Action<string> on_version_check_user_attempted_download;
    private System.Action<string> on_version_check_user_requested_reminder;
    private System.Action<string> on_version_check_user_ignored_update;
    private System.Action<CyleBex.NativeUtilities.AndroidDangerousPermissions> on_request_permissions_result_granted;
    private System.Action<CyleBex.NativeUtilities.AndroidDangerousPermissions> on_request_permissions_result_denied;
    #endregion

    #region Instance Control & Helpers
    private static NativeUtilitiesCallbackManager s_instance = null;
    public static NativeUtilitiesCallbackManager Instance
    {
        get
        {
            // Unity's overloaded null comparison also treats a destroyed component as null, so a
            // lost instance is looked up or rebuilt here instead of being used.
            if (null == s_instance)
            {
                string type_name = typeof(NativeUtilitiesCallbackManager).ToString();
                // An existing object with the type name is reused before a new one is made, so an
                // earlier or scene-placed handler object is kept rather than duplicated.
                GameObject handler_object = GameObject.Find(type_name);

                // check if object exists, create it if not
                if (null == handler_object)
                {
                    handler_object = new GameObject(type_name);
                }

                // check if we already have an instance and assign it if so
                s_instance = handler_object.GetComponent<NativeUtilitiesCallbackManager>();

                // otherwise, create one
                if (null == s_instance)
                {
                    // The component is added only when the found object lacks one, so that object
                    // carries at most one manager.
                    s_instance = handler_object.AddComponent<NativeUtilitiesCallbackManager>();
                }

                // needs to exist long-term
                DontDestroyOnLoad(handler_object);
            }

            return s_instance;
        }
    }
    #endregion

    #region Android-to-C# Event Bridge Handlers
    /// <summary>
    /// Also receives the parse error forwarded from versionCheckNewVersionAvailable, so
    /// OnVersionCheckFailed subscribers see both native and local failures.
    /// </summary>
    private void versionCheckFailed(string error)
    {
        if (null != on_version_check_failed)
        {
            on_version_check_failed(error);
        }
    }

    /// <summary>
    /// The string argument is ignored; it exists only so this handler has the same one-string shape
    /// as the others.
    /// </summary>
    private void versionCheckNoNewVersion(string unused)
    {
        if (null != on_version_check_no_new_version)
        {
            on_version_check_no_new_version();
        }
    }

    private void versionCheckNewVersionAvailable(string json)
    {
        // Parses the native payload; a null table means the JSON could not be read, and control
        // goes to the else branch.
        Hashtable table = json.hash_table_from_json();

        if (null != table)
        {
            VersionDetails version_details = new VersionDetails();

            // Only the "Version" and "ReleaseNotes" keys are copied, and other keys are skipped. A
            // value that is not a string becomes null through the as cast. Example:
            // {"Version":"2.1","ReleaseNotes":"Fixes"} gives Version "2.1" and ReleaseNotes
            // "Fixes". A missing key leaves that field as the new VersionDetails set it.
            foreach (DictionaryEntry entry in table)
            {
                string key = entry.Key as string;

                if ("Version" == key)
                {
                    version_details.Version = entry.Value as string;
                }
                else
                    if ("ReleaseNotes" == key)
                    {
                        version_details.ReleaseNotes = entry.Value as string;
                    }
            }

            // The event still fires when neither key was found, carrying an object whose fields
            // were never assigned.
            if (null != on_version_check_new_version_available)
            {
                on_version_check_new_version_available(version_details);
            }
        }
        // failed to parse JSON
        else
        {
            string error = "Failed to parse JSON for version details!";

            // call back with an informative error message
            versionCheckFailed(error);
        }
    }

    // handler method to receive information about whether or not the dialog was shown
    private void versionCheckDidShowNativeDialog(string json)
    {
        string error = null;

        // Expects a JSON object whose "DidShow" entry holds a bool, for example {"DidShow":true}.
        Hashtable table = json.hash_table_from_json();

        if (null != table)
        {
            foreach (DictionaryEntry entry in table)
            {
                string key = entry.Key as string;

                if ("DidShow" == key)
                {
                    // Only a real bool is forwarded. A string such as "true" goes to the else
                    // branch and ends the loop without raising the event. No event fires either
                    // when the key is absent or the JSON fails to parse.
                    if (entry.Value is bool)
                    {
                        if (null != on_version_check_did_show_native_dialog)
                        {
                            on_version_check_did_show_native_dialog((bool)entry.Value);
                        }

                        // found the right key, no need to continue
                        return;
                    }
                    else
                    {
                        error = "Value for key 'DidShow' was not a bool!";
                    }

                    // finished parsing - break out of loop
                    break;
                }
            }
        }
        // failed to parse JSON
        else
        {
            error = "Failed to parse JSON for versionCheckDidShowNativeDialog!";
        }
    }

    /// <summary>
    /// The version string is passed through unchanged; the reminder and ignored-update handlers
    /// below work the same way.
    /// </summary>
    private void versionCheckUserAttemptedDownload(string version)
    {
        if (null != on_version_check_user_attempted_download)
        {
            on_version_check_user_attempted_download(version);
        }
    }

    private void versionCheckUserRequestedReminder(string version)
    {
        if (null != on_version_check_user_requested_reminder)
        {
            on_version_check_user_requested_reminder(version);
        }
    }

    private void versionCheckUserIgnoredUpdate(string version)
    {
        if (null != on_version_check_user_ignored_update)
        {
            on_version_check_user_ignored_update(version);
        }
    }

    /// <summary>
    /// The native side sends the permission as a decimal number in text;
    /// AndroidPermissions.get_permission turns that code into the enum value that subscribers
    /// receive.
    /// </summary>
    private void onRequestPermissionsResultGranted(string permission_code)
    {
        int code;
        // Text that is not an int, such as an empty string, ends the handler with no event raised.
        if (!int.TryParse(permission_code, out code))
        {
            string error = "NativeUtilitiesCallbackManager: onRequestPermissionsResultGranted: Unexpected permission code: " + permission_code;
            return;
        }

        if (null != on_request_permissions_result_granted)
        {
            on_request_permissions_result_granted(CyleBex.NativeUtilities.AndroidPermissions.get_permission(code));
        }
    }

    /// <summary>
    /// Mirrors the granted handler, raising OnRequestPermissionsResultDenied for the same code
    /// format.
    /// </summary>
    private void onRequestPermissionsResultDenied(string permission_code)
    {
        int code;
        if (!int.TryParse(permission_code, out code))
        {
            string error = "NativeUtilitiesCallbackManager: onRequestPermissionsResultDenied: Unexpected permission code: " + permission_code;
            return;
        }

        if (null != on_request_permissions_result_denied)
        {
            on_request_permissions_result_denied(CyleBex.NativeUtilities.AndroidPermissions.get_permission(code));
        }
    }
    #endregion
}
