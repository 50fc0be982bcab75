using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The new save system: a named save of key/value entries, kept apart from the plain PlayerPrefs keys it replaces
/// (SaveSystemHelper moves a value over and then deletes the PlayerPrefs key of the same name). Entries are stored in
/// PlayerPrefs under "save name::key type::key", and the save keeps a list of its entries so it can be deleted whole.
/// </summary>
public static class SaveSystem
{
	/// <summary> The save the game writes (the one DebugDataWipe deletes). </summary>
	private const string SAVE_NAME = "CoinDozerHauntedSave";

	private const string KEY_SEPARATOR = "::";
	private const string KEY_LIST_SUFFIX = "::SaveSystemKeys";
	private const char KEY_LIST_SEPARATOR = '\n';

	private static HashSet<string> s_stored_keys = null;

	public static bool has_key(string key_name, SaveKeyType key_type)
	{
		return PlayerPrefs.HasKey(stored_key(key_name, key_type));
	}

	public static void delete_key(string key_name, SaveKeyType key_type)
	{
		string key = stored_key(key_name, key_type);
		PlayerPrefs.DeleteKey(key);
		if (StoredKeys.Remove(key))
		{
			save_key_list();
		}
	}

	public static void set_int(string key_name, int value)
	{
		PlayerPrefs.SetInt(remember(stored_key(key_name, SaveKeyType.Other)), value);
	}

	public static int get_int(string key_name, int default_value)
	{
		return PlayerPrefs.GetInt(stored_key(key_name, SaveKeyType.Other), default_value);
	}

	public static void set_float(string key_name, float value)
	{
		PlayerPrefs.SetFloat(remember(stored_key(key_name, SaveKeyType.Other)), value);
	}

	public static float get_float(string key_name, float default_value)
	{
		return PlayerPrefs.GetFloat(stored_key(key_name, SaveKeyType.Other), default_value);
	}

	public static void set_string(string key_name, string value)
	{
		PlayerPrefs.SetString(remember(stored_key(key_name, SaveKeyType.Other)), value);
	}

	public static string get_string(string key_name, string default_value)
	{
		return PlayerPrefs.GetString(stored_key(key_name, SaveKeyType.Other), default_value);
	}

	/// <summary> Deletes every entry of the named save. </summary>
	public static void delete_all(string save_name)
	{
		string key_list_key = save_name + KEY_LIST_SUFFIX;
		foreach (string key in read_key_list(key_list_key))
		{
			PlayerPrefs.DeleteKey(key);
		}
		PlayerPrefs.DeleteKey(key_list_key);

		if (save_name == SAVE_NAME)
		{
			s_stored_keys = new HashSet<string>();
		}
		PlayerPrefs.Save();
	}

	private static string stored_key(string key_name, SaveKeyType key_type)
	{
		return SAVE_NAME + KEY_SEPARATOR + key_type + KEY_SEPARATOR + key_name;
	}

	private static HashSet<string> StoredKeys
	{
		get
		{
			if (s_stored_keys == null)
			{
				s_stored_keys = new HashSet<string>(read_key_list(SAVE_NAME + KEY_LIST_SUFFIX));
			}
			return s_stored_keys;
		}
	}

	private static string remember(string key)
	{
		if (StoredKeys.Add(key))
		{
			save_key_list();
		}
		return key;
	}

	private static void save_key_list()
	{
		PlayerPrefs.SetString(SAVE_NAME + KEY_LIST_SUFFIX, string.Join(KEY_LIST_SEPARATOR.ToString(), new List<string>(StoredKeys).ToArray()));
	}

	private static string[] read_key_list(string key_list_key)
	{
		return PlayerPrefs.GetString(key_list_key, string.Empty).Split(new char[] { KEY_LIST_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
	}
}
