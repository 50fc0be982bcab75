using UnityEngine;
using System;
using System.Runtime.InteropServices;

/// <summary>
/// This class helps to deal with switching over to the new SaveSystem from the old PlayerPrefs
/// Since the new SaveSystem overrides PlayerPrefs, and we have existing usages of PlayerPrefs in the code base,
/// and we have existing save data using PlayerPrefs, it is necessary to go through a transition period to use the SaveSystem
/// This helper class provides the necessary functions to use for saving.
/// To revert back to PlayerPrefs, simply set UseNewSaveSystem = false;
/// </summary>
public static class SaveSystemHelper 
{
	#region Transform

    // Suffix strings to save the transform data with so we can restore it later
    private const string POSITION_X_SAVE_KEY_SUFFIX = "_TX";
    private const string POSITION_Y_SAVE_KEY_SUFFIX = "_TY";
    private const string POSITION_Z_SAVE_KEY_SUFFIX = "_TZ";
    private const string ROTATION_X_SAVE_KEY_SUFFIX = "_RX";
    private const string ROTATION_Y_SAVE_KEY_SUFFIX = "_RY";
    private const string ROTATION_Z_SAVE_KEY_SUFFIX = "_RZ";
    private const string SCALE_X_SAVE_KEY_SUFFIX = "_SX";
    private const string SCALE_Y_SAVE_KEY_SUFFIX = "_SY";
    private const string SCALE_Z_SAVE_KEY_SUFFIX = "_SZ";

	#endregion

	#region Public Properties

	// Using a bool to make transition to and from the new SaveSystem easier - can be removed later
	public static bool UseNewSaveSystem { get; set; }

	#endregion

	#region Transform

    /// <summary>
    /// Save the passed transform after generating the save key using the passed string.
    /// </summary>
    /// <param name="transform">The transform you are saving</param>
    /// <param name="save_key_base_string">String to be used as base for the save key that is appended with "_TX" etc.</param>
    public static void get_transform(Transform transform, string save_key_base_string)
    {
        // A null transform saves nothing. Position and rotation are saved in world space, scale as
        // localScale.
        if (transform == null)
        {
            return;
        }

        SaveSystemHelper.set_position(transform.position.x, transform.position.y, transform.position.z, save_key_base_string);
        SaveSystemHelper.set_rotation(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z, save_key_base_string);
        SaveSystemHelper.set_scale(transform.localScale.x, transform.localScale.y, transform.localScale.z, save_key_base_string);
    }

    /// <summary>
    /// Save the passed position after generating the save key using the passed string.
    /// </summary>
    /// <param name="position_x">The position you are saving</param>
    /// <param name="position_y">The position you are saving</param>
    /// <param name="position_z">The position you are saving</param>
    /// <param name="save_key_base_string">String to be used as base for the save key that is appended with "_TX" etc.</param>
    public static void set_position(float position_x, float position_y, float position_z, string save_key_base_string)
    {
        // An empty base would leave only the suffix, e.g. "_TX", as a key shared by every caller,
        // so such calls write nothing.
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        // Base "Cam" writes "Cam_TX", "Cam_TY" and "Cam_TZ". The getters and delete methods
        // rebuild the same names, so changing a suffix orphans data already saved.
        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.POSITION_X_SAVE_KEY_SUFFIX, position_x);
        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.POSITION_Y_SAVE_KEY_SUFFIX, position_y);
        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.POSITION_Z_SAVE_KEY_SUFFIX, position_z);
    }

    /// <summary>
    /// Save the passed position after generating the save key using the passed string.
    /// </summary>
    /// <param name="rotation_x">The rotation you are saving</param>
    /// <param name="rotation_y">The rotation you are saving</param>
    /// <param name="rotation_z">The rotation you are saving</param>
    /// <param name="save_key_base_string">String to be used as base for the save key that is appended with "_TX" etc.</param>
    public static void set_rotation(float rotation_x, float rotation_y, float rotation_z, string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.ROTATION_X_SAVE_KEY_SUFFIX, rotation_x);
        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.ROTATION_Y_SAVE_KEY_SUFFIX, rotation_y);
        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.ROTATION_Z_SAVE_KEY_SUFFIX, rotation_z);
    }

    /// <summary>
    /// Save the passed position after generating the save key using the passed string.
    /// </summary>
    /// <param name="scale_x">The scale you are saving</param>
    /// <param name="scale_y">The scale you are saving</param>
    /// <param name="scale_z">The scale you are saving</param>
    /// <param name="save_key_base_string">String to be used as base for the save key that is appended with "_TX" etc.</param>
    public static void set_scale(float scale_x, float scale_y, float scale_z, string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.SCALE_X_SAVE_KEY_SUFFIX, scale_x);
        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.SCALE_Y_SAVE_KEY_SUFFIX, scale_y);
        SaveSystemHelper.set_float(save_key_base_string + SaveSystemHelper.SCALE_Z_SAVE_KEY_SUFFIX, scale_z);
    }

    /// <summary>
    /// Retrieve the saved transform after generating the save key using the passed string and set it on the passed transform.
    /// </summary>
    /// <param name="transform">The transform to set the values to</param>
    /// <param name="save_key_base_string">String to be used as base for the save key that is appended with "_TX" etc.</param>
    public static void get_transform(ref Transform transform, string save_key_base_string)
    {
        if (transform == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        SaveSystemHelper.get_transform_position(ref transform, save_key_base_string);
        SaveSystemHelper.get_transform_rotation(ref transform, save_key_base_string);
        SaveSystemHelper.get_transform_scale(ref transform, save_key_base_string);
    }

    /// <summary>
    /// Retrieve the saved transform position after generating the save key using the passed string and set it on the passed transform.
    /// </summary>
    /// <param name="transform">The transform to set the values to</param>
    /// <param name="save_key_base_string">String to be used as base for the save key that is appended with "_TX" etc.</param>
    public static void get_transform_position(ref Transform transform, string save_key_base_string)
    {
        if (transform == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        // All three keys must exist or the transform is left untouched. A partly saved position is
        // therefore never mixed with the 0 defaults.
        if (!SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.POSITION_X_SAVE_KEY_SUFFIX) ||
            !SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.POSITION_Y_SAVE_KEY_SUFFIX) ||
            !SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.POSITION_Z_SAVE_KEY_SUFFIX))
        {
            return;
        }

        transform.position = new Vector3(SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.POSITION_X_SAVE_KEY_SUFFIX, 0.0f),
            SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.POSITION_Y_SAVE_KEY_SUFFIX, 0.0f),
            SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.POSITION_Z_SAVE_KEY_SUFFIX, 0.0f));
    }

    /// <summary>
    /// Retrieve the saved transform rotation after generating the save key using the passed string and set it on the passed transform.
    /// </summary>
    /// <param name="transform">The transform to set the values to</param>
    /// <param name="save_key_base_string">String to be used as base for the save key that is appended with "_TX" etc.</param>
    public static void get_transform_rotation(ref Transform transform, string save_key_base_string)
    {
        if (transform == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        if (!SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.ROTATION_X_SAVE_KEY_SUFFIX) ||
            !SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.ROTATION_Y_SAVE_KEY_SUFFIX) ||
            !SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.ROTATION_Z_SAVE_KEY_SUFFIX))
        {
            return;
        }

        // Rotation is restored as world-space angles, matching what the saving overload stored.
        transform.eulerAngles = new Vector3(SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.ROTATION_X_SAVE_KEY_SUFFIX, 0.0f),
            SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.ROTATION_Y_SAVE_KEY_SUFFIX, 0.0f),
            SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.ROTATION_Z_SAVE_KEY_SUFFIX, 0.0f));
    }

    /// <summary>
    /// Retrieve the saved transform scale after generating the save key using the passed string and set it on the passed transform.
    /// </summary>
    /// <param name="transform">The transform to set the values to</param>
    /// <param name="save_key_base_string">String to be used as base for the save key that is appended with "_TX" etc.</param>
    public static void get_transform_scale(ref Transform transform, string save_key_base_string)
    {
        if (transform == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        if (!SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.SCALE_X_SAVE_KEY_SUFFIX) ||
            !SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.SCALE_Y_SAVE_KEY_SUFFIX) ||
            !SaveSystemHelper.has_key(save_key_base_string + SaveSystemHelper.SCALE_Z_SAVE_KEY_SUFFIX))
        {
            return;
        }

        // Scale is restored into localScale, unlike position and rotation, matching the save side.
        transform.localScale = new Vector3(SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.SCALE_X_SAVE_KEY_SUFFIX, 1.0f),
            SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.SCALE_Y_SAVE_KEY_SUFFIX, 1.0f),
            SaveSystemHelper.get_float(save_key_base_string + SaveSystemHelper.SCALE_Z_SAVE_KEY_SUFFIX, 1.0f));
    }

    /// <summary>
    /// Delete the save key that was generated using the passed string.
    /// </summary>
    /// <param name="save_key_base_string">String used as base for the save key that is appended with "_TX" etc.</param>
    public static void delete_transform(string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        // This removes all nine keys for the base, and each delete also clears any PlayerPrefs
        // copy.
        SaveSystemHelper.delete_transform_position(save_key_base_string);
        SaveSystemHelper.delete_transform_rotation(save_key_base_string);
        SaveSystemHelper.delete_transform_scale(save_key_base_string);
    }

    /// <summary>
    /// Delete the save key that was generated using the passed string and string postfix for the position keys.
    /// </summary>
    /// <param name="save_key_base_string">String used as base for the save key that is appended with "_TX" etc.</param>
    public static void delete_transform_position(string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.POSITION_X_SAVE_KEY_SUFFIX);
        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.POSITION_Y_SAVE_KEY_SUFFIX);
        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.POSITION_Z_SAVE_KEY_SUFFIX);
    }

    /// <summary>
    /// Delete the save key that was generated using the passed string and string postfix for the rotation keys.
    /// </summary>
    /// <param name="save_key_base_string">String used as base for the save key that is appended with "_TX" etc.</param>
    public static void delete_transform_rotation(string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.ROTATION_X_SAVE_KEY_SUFFIX);
        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.ROTATION_Y_SAVE_KEY_SUFFIX);
        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.ROTATION_Z_SAVE_KEY_SUFFIX);
    }

    /// <summary>
    /// Delete the save key that was generated using the passed string and string postfix for the scale keys.
    /// </summary>
    /// <param name="save_key_base_string">String used as base for the save key that is appended with "_TX" etc.</param>
    public static void delete_transform_scale(string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.SCALE_X_SAVE_KEY_SUFFIX);
        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.SCALE_Y_SAVE_KEY_SUFFIX);
        SaveSystemHelper.delete_key(save_key_base_string + SaveSystemHelper.SCALE_Z_SAVE_KEY_SUFFIX);
    }

	#endregion

	#region Basic Save

	/// <summary>
	/// Checks if the PlayerPrefs contains a given key.
	/// </summary>
	/// <param name="key_name">The name of the key for which this function will check the existence.</param>
	/// <returns>True if the key exists, or false otherwise.</returns>
	public static bool has_key(string key_name)
	{
		// The flag is false until set, so by default everything uses PlayerPrefs. With it on,
		// PlayerPrefs is checked first because values not read since the switch still live there.
		if (SaveSystemHelper.UseNewSaveSystem)
		{
			if (PlayerPrefs.HasKey(key_name))
			{
				return true;
			}

			return SaveSystem.has_key(key_name, SaveKeyType.Other);
		}

		// With the flag off only PlayerPrefs is consulted, so values written while it was on are
		// not found.
		return PlayerPrefs.HasKey(key_name);
	}

	/// <summary>
	/// Removes the given entry from the preferences data, returning it to defaults.
	/// </summary>
	/// <param name="key_name"></param>
	public static void delete_key(string key_name)
	{
		if (SaveSystemHelper.UseNewSaveSystem)
		{
			SaveSystem.delete_key(key_name, SaveKeyType.Other);
		}

		// PlayerPrefs is cleared in both modes, so a leftover value there cannot be migrated back
		// by a later get call.
		PlayerPrefs.DeleteKey(key_name);
	}

	/// <summary>
	/// Save an int value
	/// <param>keyName is the name of the key. May not be null or empty.</param>
	/// <param value is the int to save.></param value>
	/// </summary>
	public static void set_int(string key_name, int save_value)
	{
		if (SaveSystemHelper.UseNewSaveSystem)
		{
			SaveSystem.set_int(key_name, save_value);
			// The PlayerPrefs copy is dropped after writing, so a later get_int cannot migrate
			// that older value over this one.
			PlayerPrefs.DeleteKey(key_name);
		}
		else
		{
			PlayerPrefs.SetInt(key_name, save_value);
		}
	}
	
	/// <summary>
	/// Get an int value that was previously saved.
	/// <param>keyName is the name of the key to use to retrieve the value from PlayerPrefs.</param>
	/// <param value default_value is returned if the key does not exist.></param value>
	/// </summary>
	public static int get_int(string key_name, int default_value = 0)
	{
		if (SaveSystemHelper.UseNewSaveSystem)
		{
			// This is a one-time migration: a value still in PlayerPrefs is copied into SaveSystem
			// and removed on first read. Since the key exists, the default given to GetInt is not
			// used.
			if (PlayerPrefs.HasKey(key_name))
			{
				SaveSystemHelper.set_int(key_name, PlayerPrefs.GetInt(key_name, default_value));
				PlayerPrefs.DeleteKey(key_name);
			}

			return SaveSystem.get_int(key_name, default_value);
		}

		return PlayerPrefs.GetInt(key_name, default_value);
	}
	
	/// <summary>
	/// Save a float value.
	/// <param>keyName is the name of the key. May not be null or empty.</param>
	/// <param value is the float to save.></param value>
	/// </summary>
	/// <param name="key_name"></param>
	/// <param name="save_value"></param>
	public static void set_float(string key_name, float save_value)
	{
		if (SaveSystemHelper.UseNewSaveSystem)
		{
			SaveSystem.set_float(key_name, save_value);
			PlayerPrefs.DeleteKey(key_name);
		}
		else
		{
			PlayerPrefs.SetFloat(key_name, save_value);
		}
	}
	
	/// <summary>
	/// Get a float value that was previously saved.
	/// <param>keyName is the name of the key. May not be null or empty.</param>
	/// <param value default_value is returned if the key does not exist.></param value>
	/// </summary>
	public static float get_float(string key_name, float default_value = 0.0f)
	{
		if (SaveSystemHelper.UseNewSaveSystem)
		{
			if (PlayerPrefs.HasKey(key_name))
			{
				// Same one-time migration from PlayerPrefs as in get_int.
				SaveSystemHelper.set_float(key_name, PlayerPrefs.GetFloat(key_name, default_value));
				PlayerPrefs.DeleteKey(key_name);
			}

			return SaveSystem.get_float(key_name, default_value);
		}

		return PlayerPrefs.GetFloat(key_name, default_value);
	}
	
	/// <summary>
	/// Save a string value.
	/// <param>keyName is the name of the key. May not be null or empty.</param>
	/// <param value is the string to save.></param value>
	/// </summary>
	public static void set_string(string key_name, string save_value)
	{
		if (SaveSystemHelper.UseNewSaveSystem)
		{
			SaveSystem.set_string(key_name, save_value);
			PlayerPrefs.DeleteKey(key_name);
		}
		else
		{
			PlayerPrefs.SetString(key_name, save_value);
		}
	}
	
	/// <summary>
	/// Get a string value that was previously saved.
	/// <param>keyName is the name of the key. May not be null or empty.</param>
	/// <param value default_value is returned if the key does not exist.></param value>
	/// </summary>
	public static string get_string(string key_name, string default_value = "")
	{
		if (SaveSystemHelper.UseNewSaveSystem)
		{
			if (PlayerPrefs.HasKey(key_name))
			{
				// Same one-time migration from PlayerPrefs as in get_int.
				SaveSystemHelper.set_string(key_name, PlayerPrefs.GetString(key_name, default_value));
				PlayerPrefs.DeleteKey(key_name);
			}

			return SaveSystem.get_string(key_name, default_value);
		}

		return PlayerPrefs.GetString(key_name, default_value);
	}
	
	// Saving bools as ints rather than strings for better performance.
	public static void save_bool(string key_name, bool save_value)
	{
		SaveSystemHelper.set_int(key_name, save_value ? 1 : 0);
	}
	
	// Loading bools as ints, comparing to 1 to determine if value is stored as true.
	public static bool load_bool(string key_name, bool default_value = false)
	{
		// Only a stored 1 reads as true; any other stored number, such as 2, reads as false. A
		// missing key gives the default mapped to 1 or 0.
		return (SaveSystemHelper.get_int(key_name, (default_value ? 1 : 0)) == 1);
	}

	#endregion

	#region Enum Save

	// Save value as int instead of enum, since that's what Load_value does anyway; saves space.
	public static void set_enum<T>(string save_key, T value) where T : struct, IConvertible
	{
		Type type = typeof(T);
		if (!type.IsEnum)
		{
			return;
		}
		
		// Unboxing to int requires the enum's underlying type to be int. Flag combinations parse
		// but fail IsDefined, so they are not saved, and a non-enum T returns without writing
		// anything.
		int intValue = (int)Enum.Parse(type, value.ToString());
		if (!Enum.IsDefined(type, intValue))
		{
			return;
		}
		
		SaveSystemHelper.set_int(save_key, intValue);
	}

	// Load value as enum value; sets to default if value is corrupted.
	public static T get_enum<T>(string save_key, [Optional] T default_value) where T : struct, IConvertible
	{
		Type type = typeof(T);
		if (!type.IsEnum)
		{
			return default_value;
		}	
		// An omitted default is the zero value of T. If that value is not a defined member, the
		// stored value is never read.
		int defaultValueInt = (int)Enum.Parse(type, default_value.ToString());
		if (!Enum.IsDefined(type, defaultValueInt))
		{
			return default_value;
		}
		
		int loadedSaveEventValue = SaveSystemHelper.get_int(save_key, defaultValueInt);
		// A stored number that is not a defined member of T returns the default instead.
		if (Enum.IsDefined(type, loadedSaveEventValue))
		{
			return (T)Enum.Parse(type, loadedSaveEventValue.ToString());
		}
		
		return default_value;
	}
	
	#endregion

	#region Extended Data Save

	// Load saved system date
	public static DateTime get_date(string save_key, DateTime default_date = default(DateTime))
	{
		if (string.IsNullOrEmpty(save_key))
		{
			return default_date;
		}
		if (!SaveSystemHelper.has_key(save_key))
		{
			return default_date;
		}
		
		// The date is stored as the ToBinary long in text, which keeps DateTime.Kind. Text that
		// does not parse, or a value FromBinary rejects, returns the default.
		string loadedSaveDate = SaveSystemHelper.get_string(save_key, default_date.ToBinary().ToString());
		long saveResult = 0;
		if (!long.TryParse(loadedSaveDate, out saveResult))
		{
			return default_date;
		}
		
		try
		{
			return DateTime.FromBinary(saveResult);
		}
		catch (Exception) {}
		return default_date;
	}
	
	// Save system event date
	public static void set_date(string key, DateTime date)
	{
		SaveSystemHelper.set_string(key, date.ToBinary().ToString());
	}
	
	// Load saved system timespan
	public static TimeSpan get_time_span(string save_key, TimeSpan default_time_span = default(TimeSpan))
	{
		if (string.IsNullOrEmpty(save_key))
		{
			return default_time_span;
		}
		if (!SaveSystemHelper.has_key(save_key))
		{
			return default_time_span;
		}
		
		// The time span is stored as its tick count in text. One minute is 60 × 10,000,000 ticks,
		// saved as "600000000".
		string loadedSaveTimeSpan = SaveSystemHelper.get_string(save_key, default_time_span.Ticks.ToString());
		long saveResult = 0;
		if (!long.TryParse(loadedSaveTimeSpan, out saveResult))
		{
			return default_time_span;
		}
		
		try
		{
			return TimeSpan.FromTicks(saveResult);
		}
		catch (Exception) {}
		return default_time_span;
	}
	
	// Save system event timespan
	public static void set_time_span(string key, TimeSpan time_span)
	{
		SaveSystemHelper.set_string(key, time_span.Ticks.ToString());
	}

	#endregion
}
