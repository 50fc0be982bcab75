/*
 * Exposes device queries and actions through an Android Java plugin created on first use: storage
 * paths and space, vendor and advertiser ids, ad tracking, permissions and network type. The
 * advertiser id is delivered through OnAdvertiserIDObtained. A handler runs at once if the id is
 * known; otherwise it is queued while a CoroutineManager coroutine polls the plugin each frame
 * until an id arrives, then invokes and clears the queue. AdvertiserID stays null until then.
 */
using UnityEngine;
using System.Collections;

using CyleBex.NativeUtilities;

public class DeviceUtilities
{
	public enum NetworkType
	{
		Mobile,
		NonMobile,
		Invalid   // when we don't have a valid connection to a network at all
	}

	#region Advertising Identifier
	private const string IOS_AD_TRACKING_DISABLED_ID = "00000000-0000-0000-0000-000000000000";

	public static event System.Action<string> OnAdvertiserIDObtained
	{
		add
		{
			// If no poll is running, the plugin is queried directly first. On success, only this
			// handler is invoked and it is never stored.
			if (!IsAdvertiserIDObtained)
			{
				if (!s_advertiser_id_coroutine_running)
				{
					AdvertiserID = get_advertiser_id();
					if (IsAdvertiserIDObtained)
					{
						value(AdvertiserID);
					}
					else
					{
						s_on_advertiser_id_obtained += value;
						try_launch_advertiser_id_coroutine();
					}
				}
				else
				{
					s_on_advertiser_id_obtained += value;
				}
			}
			else
			{
				value(AdvertiserID);
			}
		}
		remove
		{
			// Once the id is obtained the queue has already been cleared, so removal only matters
			// while the id is pending.
			if (!IsAdvertiserIDObtained)
			{
				s_on_advertiser_id_obtained -= value;
			}
		}
	}

	private static System.Action<string> s_on_advertiser_id_obtained = null;
	private static bool s_advertiser_id_coroutine_running = false;
	private static object s_coroutine_object = new object();

	/// <summary>
	/// Gets the advertiser identifier. If no advertising identifier can be obtained, the advertising ID will be unset.
	/// </summary>
	public static string AdvertiserID
	{
		get;
		private set;
	}

	public static bool IsAdvertiserIDObtained
	{
		get
		{
			// Only null counts as not obtained; any other string the plugin returns is taken as
			// the id.
			return AdvertiserID != null;
		}
	}

	public static bool IsAdTrackingEnabled
	{
		// Each read calls the plugin again; the result is not cached.
		get { return is_ad_tracking_enabled(); }
	}

	private static void try_launch_advertiser_id_coroutine()
	{
		// This guard keeps a second subscriber from starting another poll.
		if (IsAdvertiserIDObtained || s_advertiser_id_coroutine_running)
		{
			return;
		}

		CoroutineManager.Instance.start_coroutine(s_coroutine_object, "native_utilities_advertiser_id_coroutine", advertiser_id_coroutine());
	}

	private static IEnumerator advertiser_id_coroutine()
	{
		// This second guard covers a coroutine that was started before the running flag was set.
		if (s_advertiser_id_coroutine_running)
		{
			yield break;
		}
		s_advertiser_id_coroutine_running = true;

		AdvertiserID = get_advertiser_id();
		while (!IsAdvertiserIDObtained)
		{
			// Waiting for the end of the frame limits polling to one plugin call per frame.
			yield return new WaitForEndOfFrame();
			AdvertiserID = get_advertiser_id();
		}

		// All queued handlers run once, then the queue and the running flag are reset so later
		// subscribers get the id directly.
		s_on_advertiser_id_obtained(AdvertiserID);
		s_on_advertiser_id_obtained = null;
		s_advertiser_id_coroutine_running = false;
	}
	#endregion // Advertising Identifier

	#region Avaliable Space
	public static long get_available_space(string path)
	{
		return Instance.CallStatic<long>("get_available_space_in_bytes", path);
	}

	public static bool is_enough_space_available(string path, long bytes_required)
	{
		return Instance.CallStatic<bool>("is_enough_space_available", path, bytes_required);
	}
	#endregion

	#region Android Plugins
	/// <summary>
	/// The running instance of the Android Plugin.
	/// </summary>
	private static AndroidJavaObject s_plugin = null;
	/// <summary>
	/// A single plugin object is shared by every call in this class.
	/// </summary>
	private static AndroidJavaObject Instance
	{
		get
		{
			// create new plugin instance as necessary
			if (s_plugin == null)
			{
				s_plugin = new AndroidJavaObject("com.dalratec.DeviceUtilities");
			}

			return s_plugin;
		}
	}

	public static void simulate_back_button_press()
	{
		Instance.CallStatic("simulate_back_button");
	}

	public static string get_external_storage_path()
	{
		return Instance.CallStatic<string>("get_external_storage_path");
	}

	public static string get_internal_storage_path()
	{
		return Instance.CallStatic<string>("get_internal_storage_path");
	}

	public static string get_vendor_id()
	{
		return Instance.CallStatic<string>("get_vendor_id");
	}

	private static string get_advertiser_id()
	{
		return Instance.CallStatic<string>("get_advertiser_id");
	}

	private static bool is_ad_tracking_enabled()
	{
		return Instance.CallStatic<bool>("is_ad_tracking_enabled");
	}

	public static string get_system_info_device_unique_identifier()
	{
		return Instance.CallStatic<string>("system_info_device_unique_identifier");
	}

	public static bool is_permission_granted(string permission)
	{
		return Instance.CallStatic<bool>("is_permission_granted", permission);
	}

	public static bool is_permission_granted(AndroidDangerousPermissions permission)
	{
		// An unmapped enum member is sent as the text "UNKNOWN_PERMISSION".
		return is_permission_granted(AndroidPermissions.get_permission(permission));
	}

	public static void check_and_request_permission(string permission)
	{
		Instance.CallStatic("check_and_request_permission", permission);
	}

	public static void check_and_request_permission(AndroidDangerousPermissions permission)
	{
		check_and_request_permission(AndroidPermissions.get_permission(permission));
	}

	public static void fatal_assert(string message)
	{
		Instance.CallStatic("fatal_assert", message);
	}

	public static void copy_internal_files_to_external_storage(string src_dir_name = null, string dest_dir_name = null)
	{
		// Null directory names are handed to the plugin as they are.
		Instance.CallStatic("copy_internal_files_to_external_storage", src_dir_name, dest_dir_name);
	}
	#endregion

	#region Get Current Network Type
	public static NetworkType get_current_network_type()
	{
		try
		{
			string network_type_str = Instance.CallStatic<string>("get_current_network_type");
			// Enum.Parse is case-sensitive, so the plugin's string must exactly match a member
			// name.
			return (NetworkType)System.Enum.Parse(typeof(NetworkType), network_type_str);
		}
		catch (System.Exception)
		{
		}

		// Any failure, whether an exception from the plugin call or an unmatched name, is reported
		// as Invalid.
		return NetworkType.Invalid;
	}
	#endregion // Get Current Network Type
}
