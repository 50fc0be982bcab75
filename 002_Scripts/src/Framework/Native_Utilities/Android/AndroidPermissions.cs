/*
 * Maps AndroidDangerousPermissions members to Android manifest permission strings, and turns raw
 * integer codes into enum members. DeviceUtilities uses the string form when it checks or requests
 * a permission through its plugin.
 */
namespace CyleBex.NativeUtilities
{
	using System.Collections.Generic;

	public class AndroidPermissions
	{
		/// <summary>
		/// The lookup table is keyed by enum member. Members absent from it, such as
		/// UNKNOWN_PERMISSION, resolve through the fallback in get_permission.
		/// </summary>
		public static readonly Dictionary<AndroidDangerousPermissions, string> DANGEROUS_PERMISSIONS = new Dictionary<AndroidDangerousPermissions, string>()
		{
			{ AndroidDangerousPermissions.READ_CALENDAR, "android.permission.READ_CALENDAR" },
			{ AndroidDangerousPermissions.WRITE_CALENDAR, "android.permission.WRITE_CALENDAR" },
			{ AndroidDangerousPermissions.CAMERA, "android.permission.CAMERA" },
			{ AndroidDangerousPermissions.READ_CONTACTS, "android.permission.READ_CONTACTS" },
			{ AndroidDangerousPermissions.WRITE_CONTACTS, "android.permission.WRITE_CONTACTS" },
			{ AndroidDangerousPermissions.GET_ACCOUNTS, "android.permission.GET_ACCOUNTS" },
			{ AndroidDangerousPermissions.ACCESS_FINE_LOCATION, "android.permission.ACCESS_FINE_LOCATION" },
			{ AndroidDangerousPermissions.ACCESS_COARSE_LOCATION, "android.permission.ACCESS_COARSE_LOCATION" },
			{ AndroidDangerousPermissions.RECORD_AUDIO, "android.permission.RECORD_AUDIO" },
			{ AndroidDangerousPermissions.READ_PHONE_STATE, "android.permission.READ_PHONE_STATE" },
			{ AndroidDangerousPermissions.CALL_PHONE, "android.permission.CALL_PHONE" },
			{ AndroidDangerousPermissions.READ_CALL_LOG, "android.permission.READ_CALL_LOG" },
			{ AndroidDangerousPermissions.WRITE_CALL_LOG, "android.permission.WRITE_CALL_LOG" },
			{ AndroidDangerousPermissions.ADD_VOICEMAIL, "android.permission.ADD_VOICEMAIL" },
			{ AndroidDangerousPermissions.USE_SIP, "android.permission.USE_SIP" },
			{ AndroidDangerousPermissions.PROCESS_OUTGOING_CALLS, "android.permission.PROCESS_OUTGOING_CALLS" },
			{ AndroidDangerousPermissions.BODY_SENSORS, "android.permission.BODY_SENSORS" },
			{ AndroidDangerousPermissions.SEND_SMS, "android.permission.SEND_SMS" },
			{ AndroidDangerousPermissions.RECEIVE_SMS, "android.permission.RECEIVE_SMS" },
			{ AndroidDangerousPermissions.READ_SMS, "android.permission.READ_SMS" },
			{ AndroidDangerousPermissions.RECEIVE_WAP_PUSH, "android.permission.RECEIVE_WAP_PUSH" },
			{ AndroidDangerousPermissions.RECEIVE_MMS, "android.permission.RECEIVE_MMS" },
			{ AndroidDangerousPermissions.READ_EXTERNAL_STORAGE, "android.permission.READ_EXTERNAL_STORAGE" },
			{ AndroidDangerousPermissions.WRITE_EXTERNAL_STORAGE, "android.permission.WRITE_EXTERNAL_STORAGE" }
		};

		public static AndroidDangerousPermissions get_permission(int permission_code)
		{
			// A plain cast would accept any int. This check makes every code that matches no
			// defined member come back as UNKNOWN_PERMISSION instead.
			if (!System.Enum.IsDefined(typeof(AndroidDangerousPermissions), permission_code))
			{
				return AndroidDangerousPermissions.UNKNOWN_PERMISSION;
			}

			return (AndroidDangerousPermissions)permission_code;
		}

		/// <summary>
		/// Overloads are picked by argument type: an int goes to the code converter, and an enum
		/// member goes to this string lookup.
		/// </summary>
		public static string get_permission(AndroidDangerousPermissions permission)
		{
			string value;

			if (!DANGEROUS_PERMISSIONS.TryGetValue(permission, out value))
			{
				// The fallback is the member name text itself, not a manifest permission string,
				// so callers pass that text on to the plugin unchanged.
				value = AndroidDangerousPermissions.UNKNOWN_PERMISSION.ToString();
			}

			return value;
		}
	}
}
