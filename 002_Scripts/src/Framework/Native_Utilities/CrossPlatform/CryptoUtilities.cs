/*
 * Wraps a native library's crypt, ARC4 and MD5 entry points and adds managed helpers: hex encoding
 * and decoding, a managed MD5 hex digest, random salts and a cached per-device key. The key comes
 * from PlayerPrefs or, on first use, from the native MD5 of the device vendor id, which is then
 * saved. The byte encrypt and decrypt calls copy the array into unmanaged memory, let the native
 * call work on it, and copy the result back.
 */
using UnityEngine;
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

public class CryptoUtilities
{
	#region Native Imports
	[DllImport("NativeUtilities", EntryPoint = "_gcapi_crypt")]
	private static extern string _gcapi_crypt(string key, string[] data, int num_items);

	[DllImport("NativeUtilities", EntryPoint = "_gcapi_arc4_encrypt")]
	private static extern string _gcapi_arc4_encrypt(string key, string data);

	[DllImport("NativeUtilities", EntryPoint = "_gcapi_arc4_decrypt")]
	private static extern string _gcapi_arc4_decrypt(string key, string data);

	[DllImport("NativeUtilities", EntryPoint = "_gcapi_arc4_byte_decrypt")]
	private static extern int _gcapi_arc4_byte_decrypt(string key, IntPtr data, int data_len);

	[DllImport("NativeUtilities", EntryPoint = "_gcapi_arc4_byte_encrypt")]
	private static extern int _gcapi_arc4_byte_encrypt(string key, IntPtr data, int data_len);

	[DllImport("NativeUtilities", EntryPoint = "_gcapi_md5_string")]
	private static extern string _gcapi_md5_string(string str_to_hash);
	#endregion

	#region Constants
	protected const int SALT_LENGTH = 3;
	protected const int RANDOM_SALT_MIN = 0;
	protected const int RANDOM_SALT_MAX = 15;
	protected const int CHAR_START_NUM = 48;

	protected const float ARC4_STR_LENGTH_DECODED_DIV = 0.5f;
	protected const int ARC4_EVEN_BIT_CHECKER = 1;

	protected const string INT_SETTING_ADD = "g4c1";
	protected const string INTERNAL_SETTINGS_ID = "gc_internal_id";
	#endregion

	#region Lookup Tables
	protected static readonly byte[] HEX_LOOKUP = new byte[]
	{
		0x0, 0x1, 0x2, 0x3, 0x4, 0x5, 0x6, 0x7, 0x8, 0x9, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0x0, 0xA, 0xB, 0xc, 0xD, 0xE, 0xF
	};

	protected static readonly char[] KEY_CODES = new char[]
	{
		'F', '0', 'E', '1', 'D', '2', 'C', '3', 'B', '4', 'A', '5', '9', '6', '8', '7'
	};
	#endregion

	protected static string s_encrypt_key = String.Empty;

	#region Salt Generation
	/// <summary>
	/// Returns a three-character string whose last character is a null char. The first two are
	/// KEY_CODES entries picked with the int overload of Random.Range, which excludes its max.
	/// </summary>
	public static string generate_crypt_salt()
	{
		char[] salt = new char[SALT_LENGTH];
		salt[(SALT_LENGTH - 1)] = '\0';
		salt[0] = KEY_CODES[UnityEngine.Random.Range(RANDOM_SALT_MIN, RANDOM_SALT_MAX)];
		salt[1] = KEY_CODES[UnityEngine.Random.Range(RANDOM_SALT_MIN, RANDOM_SALT_MAX)];

		return new String(salt);
	}
	#endregion

	public static string gc_hash_crypt(string key, string[] data)
	{
		// The native side receives the array without its length, so the element count is passed
		// separately.
		return _gcapi_crypt(key, data, data.Length);
	}

	#region ARC4 Encryption
	public static string gc_rc4_decrypt(string key, string encoded)
	{
		return _gcapi_arc4_decrypt(key, encoded);
	}

	public static string hexify_bytes(byte[] data)
	{
		if (data == null)
		{
			return String.Empty;
		}

		// Each byte becomes two uppercase hex digits. Example: {0x0A, 0xFF} gives "0AFF".
		StringBuilder builder = new StringBuilder(data.Length * 2);
		for (int i = 0; i < data.Length; ++i)
		{
			builder.Append(data[i].ToString("X2"));
		}

		return builder.ToString();
	}

	public static byte[] dehexify_string(string data)
	{
		// Null, empty and odd-length input all return null, because the characters must come in
		// pairs.
		if (string.IsNullOrEmpty(data) || (data.Length & 0x1) != 0)
		{
			return null;
		}

		// Uppercasing first lets lowercase and uppercase letters decode the same way.
		data = data.ToUpper();
		// Example: a 6-character string yields 3 bytes.
		byte[] decoded = new byte[(int)(data.Length * ARC4_STR_LENGTH_DECODED_DIV)];
		int decoded_idx = 0;
		for (int i = 0; i < data.Length; ++i)
		{
			// The loop advances i twice per pass, once here and once in the for header, so each
			// pass consumes one pair: the first character fills the upper four bits and the second
			// fills the lower four.
			byte high = HEX_LOOKUP[data[i++] - CHAR_START_NUM];
			byte low = HEX_LOOKUP[data[i] - CHAR_START_NUM];
			decoded[decoded_idx++] = (byte)(high << 4 | low);
		}

		return decoded;
	}

	public static string gc_rc4_encrypt(string key, string decoded)
	{
		return _gcapi_arc4_encrypt(key, decoded);
	}

	public static bool gc_rc4_byte_encrypt(byte[] data, string key)
	{
		IntPtr unmanaged_data = Marshal.AllocHGlobal(data.Length);

		Marshal.Copy(data, 0, unmanaged_data, data.Length);

		int new_length = _gcapi_arc4_byte_encrypt(key, unmanaged_data, data.Length);

		// A zero length from the native call means failure: the buffer is freed and data is left
		// untouched.
		if (new_length == 0)
		{
			Marshal.FreeHGlobal(unmanaged_data);
			return false;
		}

		// Only the first new_length bytes of data are overwritten with the native result.
		Marshal.Copy(unmanaged_data, data, 0, new_length);
		Marshal.FreeHGlobal(unmanaged_data);

		return true;
	}

	public static bool gc_rc4_byte_decrypt(byte[] data, string key)
	{
		IntPtr unmanaged_data = Marshal.AllocHGlobal(data.Length);

		Marshal.Copy(data, 0, unmanaged_data, data.Length);

		int new_length = _gcapi_arc4_byte_decrypt(key, unmanaged_data, data.Length);

		if (new_length == 0)
		{
			Marshal.FreeHGlobal(unmanaged_data);
			return false;
		}

		Marshal.Copy(unmanaged_data, data, 0, new_length);
		Marshal.FreeHGlobal(unmanaged_data);

		return true;
	}

	public static string gc_md5(string to_encrypt)
	{
		return _gcapi_md5_string(to_encrypt);
	}

	/// <summary>
	/// Computed in managed code. A null array is hashed as empty. The 16-byte digest becomes 32
	/// lowercase hex characters, unlike the uppercase output of hexify_bytes.
	/// </summary>
	public static string md5_hash(byte[] data)
	{
		if (data == null)
		{
			data = new byte[0];
		}

		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(data);

			StringBuilder builder = new StringBuilder(32);

			for (int i = 0; i < hash.Length; ++i)
			{
				builder.Append(hash[i].ToString("x2"));
			}

			return builder.ToString();
		}
	}

	/// <summary>
	/// The result is cached in s_encrypt_key, and the stored pref keeps it stable across runs for
	/// the same install.
	/// </summary>
	public static string encrypt_key()
	{
		if (String.IsNullOrEmpty(s_encrypt_key))
		{
			string encrypt_key = String.Empty;
			if (PlayerPrefs.HasKey(INTERNAL_SETTINGS_ID))
			{
				encrypt_key = PlayerPrefs.GetString(INTERNAL_SETTINGS_ID);
			}
			else
			{
				encrypt_key = CryptoUtilities.gc_md5(DeviceUtilities.get_vendor_id());
				PlayerPrefs.SetString(INTERNAL_SETTINGS_ID, encrypt_key);
				PlayerPrefs.Save();
			}

			// The suffix is added only to the cached value; the string saved in PlayerPrefs does
			// not contain it.
			s_encrypt_key = encrypt_key + INT_SETTING_ADD;
		}
		
		return s_encrypt_key;
	}
	#endregion
}
