// SDK stand-ins (stubs/ThirdParty): own code written from the game's C# wrapper DeviceUtilities.cs (and
// NativeUtilitiesCallbackManager.cs, which hears its answers), not from the plugin.
// Stands in for the Java class com.dalratec.DeviceUtilities, the game's device plugin. It answers from this machine:
//  - storage: internal storage is <data folder>/internal, external storage <data folder>/external (the data folder
//    is UnityEngine.Application.persistentDataPath; both are made on first use); free space is the free space of the
//    disk that holds the path; copy_internal_files_to_external_storage copies the files for real;
//  - ids: a vendor id (16 hex digits, as Android's id) and an advertiser id (a random GUID) made once and kept in the
//    data folder (device_ids.json); the device unique identifier is the MD5 of the vendor id, as Unity's is on
//    Android; ad tracking is enabled;
//  - permissions: all granted. is_permission_granted answers true, and check_and_request_permission answers through
//    UnitySendMessage to the game's NativeUtilitiesCallbackManager object (onRequestPermissionsResultGranted with the
//    permission's code, the value of the game's CyleBex.NativeUtilities.AndroidDangerousPermissions named after the
//    permission, or -1 for one it does not name), delivered next frame, as the game waits for it;
//  - network type: "NonMobile" (the machine is on a wired or wifi network; the C# side parses Mobile / NonMobile /
//    Invalid);
//  - simulate_back_button presses the device's back key (Escape) for the next frame; fatal_assert logs the message as
//    an error and ends the app, as the Java side's crash would.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ThirdParty;
using UnityEngine;

namespace com.dalratec
{
	public class DeviceUtilities
	{
		public const string JAVA_CLASS_NAME = "com.dalratec.DeviceUtilities";
		public const string CALLBACK_OBJECT_NAME = "NativeUtilitiesCallbackManager";
		public const string PERMISSION_GRANTED_METHOD = "onRequestPermissionsResultGranted";
		public const string PERMISSION_ENUM_TYPE_NAME = "CyleBex.NativeUtilities.AndroidDangerousPermissions";
		public const string ANDROID_PERMISSION_PREFIX = "android.permission.";
		public const string NETWORK_TYPE = "NonMobile";
		private const string VENDOR_ID_KEY = "vendor_id";
		private const string ADVERTISER_ID_KEY = "advertiser_id";

		public DeviceUtilities()
		{
		}

		public static long get_available_space_in_bytes(string path)
		{
			try
			{
				string full_path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
				DriveInfo best = null;
				foreach (DriveInfo drive in DriveInfo.GetDrives())
				{
					string root = drive.RootDirectory.FullName;
					if (full_path.StartsWith(root, StringComparison.Ordinal) && (best == null || root.Length > best.RootDirectory.FullName.Length))
					{
						if (drive.IsReady)
						{
							best = drive;
						}
					}
				}
				return best != null ? best.AvailableFreeSpace : 0;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		public static bool is_enough_space_available(string path, long bytes_required)
		{
			return get_available_space_in_bytes(path) >= bytes_required;
		}

		public static void simulate_back_button()
		{
			Input.press_key(KeyCode.Escape);
		}

		public static string get_internal_storage_path()
		{
			return storage_path("internal");
		}

		public static string get_external_storage_path()
		{
			return storage_path("external");
		}

		public static string get_vendor_id()
		{
			return DataFolder.get_or_make_value(VENDOR_ID_KEY, () => Guid.NewGuid().ToString("N").Substring(0, 16));
		}

		public static string get_advertiser_id()
		{
			return DataFolder.get_or_make_value(ADVERTISER_ID_KEY, () => Guid.NewGuid().ToString("D"));
		}

		public static bool is_ad_tracking_enabled()
		{
			return true;
		}

		public static string system_info_device_unique_identifier()
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(get_vendor_id()));
				StringBuilder text = new StringBuilder();
				foreach (byte b in hash)
				{
					text.Append(b.ToString("x2"));
				}
				return text.ToString();
			}
		}

		public static bool is_permission_granted(string permission)
		{
			return true;
		}

		/// <summary>The permission is granted (it always is here): the game hears so next frame.</summary>
		public static void check_and_request_permission(string permission)
		{
			AndroidJavaRegistry.send_message(CALLBACK_OBJECT_NAME, PERMISSION_GRANTED_METHOD, permission_code(permission).ToString());
		}

		public static void fatal_assert(string message)
		{
			Debug.LogError("Fatal assert: " + message);
			Application.Quit();
		}

		/// <summary>Copies the files of internal storage (or its sub-folder src) into external storage (or its sub-folder dest).</summary>
		public static void copy_internal_files_to_external_storage(string src_dir_name, string dest_dir_name)
		{
			string internal_path = get_internal_storage_path();
			string external_path = get_external_storage_path();
			if (internal_path == null || external_path == null)
			{
				return;
			}
			string source = string.IsNullOrEmpty(src_dir_name) ? internal_path : Path.Combine(internal_path, src_dir_name);
			string target = string.IsNullOrEmpty(dest_dir_name) ? external_path : Path.Combine(external_path, dest_dir_name);
			try
			{
				copy_directory(source, target);
			}
			catch (Exception e)
			{
				Debug.LogWarning("DeviceUtilities: copying " + source + " to " + target + " failed: " + e.Message);
			}
		}

		public static string get_current_network_type()
		{
			return NETWORK_TYPE;
		}

		private static string storage_path(string name)
		{
			string folder = DataFolder.get_path();
			if (folder == null)
			{
				return null;
			}
			string path = Path.Combine(folder, name);
			try
			{
				Directory.CreateDirectory(path);
			}
			catch (Exception)
			{
			}
			return path;
		}

		private static void copy_directory(string source, string target)
		{
			if (!Directory.Exists(source))
			{
				return;
			}
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
			{
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
			}
			foreach (string directory in Directory.GetDirectories(source))
			{
				copy_directory(directory, Path.Combine(target, Path.GetFileName(directory)));
			}
		}

		// The game's code for a permission: the value of its AndroidDangerousPermissions enum named after the
		// permission (as the Java side's table holds them), -1 if the game has no such name.
		private static int permission_code(string permission)
		{
			if (string.IsNullOrEmpty(permission))
			{
				return -1;
			}
			string name = permission.StartsWith(ANDROID_PERMISSION_PREFIX, StringComparison.Ordinal) ? permission.Substring(ANDROID_PERMISSION_PREFIX.Length) : permission;
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = null;
				try
				{
					type = assembly.GetType(PERMISSION_ENUM_TYPE_NAME, false);
				}
				catch (Exception)
				{
				}
				if (type == null || !type.IsEnum)
				{
					continue;
				}
				try
				{
					return Convert.ToInt32(Enum.Parse(type, name));
				}
				catch (Exception)
				{
					return -1;
				}
			}
			return -1;
		}
	}
}
