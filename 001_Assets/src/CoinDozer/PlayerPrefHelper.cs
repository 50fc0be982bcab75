/*
 * Persists values in PlayerPrefs under string keys. A Transform is split into nine float entries,
 * each named by appending a two-letter suffix to a base key the caller supplies. Bools, enums,
 * dates and time spans are encoded as ints or strings. The transform savers, loaders and deleters
 * each fan out to per-part helpers for position, rotation and scale, and these share the same
 * suffix constants, so a load or delete only finds what a save with the same base key wrote. The
 * other getters return the caller's default when the key is absent or its stored value cannot be
 * decoded.
 */
using System;
using System.Text;
using UnityEngine;

public static class PlayerPrefHelper
{
    /// <summary>
    /// These suffixes are appended to the base key: for base "Pusher" the position x goes under
    /// "Pusher_TX" and the scale z under "Pusher_SZ". Changing any of them leaves values that were
    /// already saved unreachable.
    /// </summary>
    private const string POSITION_X_SAVE_KEY_SUFFIX = "_TX";
    private const string POSITION_Y_SAVE_KEY_SUFFIX = "_TY";
    private const string POSITION_Z_SAVE_KEY_SUFFIX = "_TZ";
    private const string ROTATION_X_SAVE_KEY_SUFFIX	= "_RX";
    private const string ROTATION_Y_SAVE_KEY_SUFFIX	= "_RY";
	private const string ROTATION_Z_SAVE_KEY_SUFFIX	= "_RZ";
	private const string SCALE_X_SAVE_KEY_SUFFIX = "_SX";
    private const string SCALE_Y_SAVE_KEY_SUFFIX = "_SY";
    private const string SCALE_Z_SAVE_KEY_SUFFIX = "_SZ";

    /// <summary>
    /// Saves world position, world Euler angles and local scale. A null transform writes nothing,
    /// and an empty base key is rejected inside each helper.
    /// </summary>
    public static void save_transform(Transform transform, string save_key_base_string)
    {
        if (transform == null)
        {
            return;
        }

        save_position(transform.position.x, transform.position.y, transform.position.z, save_key_base_string);
		save_rotation(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z, save_key_base_string);
        save_scale(transform.localScale.x, transform.localScale.y, transform.localScale.z, save_key_base_string);
    }

    public static void save_position(float position_x, float position_y, float position_z, string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        PlayerPrefs.SetFloat(save_key_base_string + POSITION_X_SAVE_KEY_SUFFIX, position_x);
        PlayerPrefs.SetFloat(save_key_base_string + POSITION_Y_SAVE_KEY_SUFFIX, position_y);
        PlayerPrefs.SetFloat(save_key_base_string + POSITION_Z_SAVE_KEY_SUFFIX, position_z);
    }

	public static void save_rotation(float rotation_x, float rotation_y, float rotation_z, string save_key_base_string)
	{
		if (string.IsNullOrEmpty(save_key_base_string))
		{
			return;
		}
		
		PlayerPrefs.SetFloat(save_key_base_string + ROTATION_X_SAVE_KEY_SUFFIX, rotation_x);
		PlayerPrefs.SetFloat(save_key_base_string + ROTATION_Y_SAVE_KEY_SUFFIX, rotation_y);
		PlayerPrefs.SetFloat(save_key_base_string + ROTATION_Z_SAVE_KEY_SUFFIX, rotation_z);
	}

    public static void save_scale(float scale_x, float scale_y, float scale_z, string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        PlayerPrefs.SetFloat(save_key_base_string + SCALE_X_SAVE_KEY_SUFFIX, scale_x);
        PlayerPrefs.SetFloat(save_key_base_string + SCALE_Y_SAVE_KEY_SUFFIX, scale_y);
        PlayerPrefs.SetFloat(save_key_base_string + SCALE_Z_SAVE_KEY_SUFFIX, scale_z);
    }

    /// <summary>
    /// Each part is restored on its own, so a base key with only a saved position moves the
    /// transform but leaves its rotation and scale as they are.
    /// </summary>
    public static void load_transform(ref Transform transform, string save_key_base_string)
    {
        if (transform == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        load_transform_position(ref transform, save_key_base_string);
        load_transform_rotation(ref transform, save_key_base_string);
        load_transform_scale(ref transform, save_key_base_string);
    }

    public static void load_transform_position(ref Transform transform, string save_key_base_string)
    {
        if (transform == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }
        // All three axes must exist. If any one is missing, the position is left untouched rather
        // than mixing stored and default axes, so the 0.0f fallbacks below are not reached.
        if (!PlayerPrefs.HasKey(save_key_base_string + POSITION_X_SAVE_KEY_SUFFIX) ||
            !PlayerPrefs.HasKey(save_key_base_string + POSITION_Y_SAVE_KEY_SUFFIX) ||
            !PlayerPrefs.HasKey(save_key_base_string + POSITION_Z_SAVE_KEY_SUFFIX))
        {
            return;
        }

        transform.position = new Vector3(PlayerPrefs.GetFloat(save_key_base_string + POSITION_X_SAVE_KEY_SUFFIX, 0.0f),
                                         PlayerPrefs.GetFloat(save_key_base_string + POSITION_Y_SAVE_KEY_SUFFIX, 0.0f),
                                         PlayerPrefs.GetFloat(save_key_base_string + POSITION_Z_SAVE_KEY_SUFFIX, 0.0f));
    }

	public static void load_transform_rotation(ref Transform transform, string save_key_base_string)
	{
		if (transform == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(save_key_base_string))
		{
			return;
		}
		if (!PlayerPrefs.HasKey(save_key_base_string + ROTATION_X_SAVE_KEY_SUFFIX) ||
		    !PlayerPrefs.HasKey(save_key_base_string + ROTATION_Y_SAVE_KEY_SUFFIX) ||
		    !PlayerPrefs.HasKey(save_key_base_string + ROTATION_Z_SAVE_KEY_SUFFIX))
		{
			return;
		}

		transform.eulerAngles = new Vector3(PlayerPrefs.GetFloat(save_key_base_string + ROTATION_X_SAVE_KEY_SUFFIX, 0.0f),
		                                	PlayerPrefs.GetFloat(save_key_base_string + ROTATION_Y_SAVE_KEY_SUFFIX, 0.0f),
		                                	PlayerPrefs.GetFloat(save_key_base_string + ROTATION_Z_SAVE_KEY_SUFFIX, 0.0f));
	}

	public static void load_transform_scale(ref Transform transform, string save_key_base_string)
    {
        if (transform == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }
        if (!PlayerPrefs.HasKey(save_key_base_string + SCALE_X_SAVE_KEY_SUFFIX) ||
            !PlayerPrefs.HasKey(save_key_base_string + SCALE_Y_SAVE_KEY_SUFFIX) ||
            !PlayerPrefs.HasKey(save_key_base_string + SCALE_Z_SAVE_KEY_SUFFIX))
        {
            return;
        }

        // The 1.0f fallbacks match unit scale, but the key check above means they are not reached.
        transform.localScale = new Vector3(PlayerPrefs.GetFloat(save_key_base_string + SCALE_X_SAVE_KEY_SUFFIX, 1.0f),
                                           PlayerPrefs.GetFloat(save_key_base_string + SCALE_Y_SAVE_KEY_SUFFIX, 1.0f),
                                           PlayerPrefs.GetFloat(save_key_base_string + SCALE_Z_SAVE_KEY_SUFFIX, 1.0f));
     }

    /// <summary>
    /// Deleting a key that was never saved does nothing in PlayerPrefs, so every part can be
    /// cleared without checking which parts exist.
    /// </summary>
    public static void delete_transform(string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        delete_transform_position(save_key_base_string);
        delete_transform_rotation(save_key_base_string);
        delete_transform_scale(save_key_base_string);
    }

    public static void delete_transform_position(string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        PlayerPrefs.DeleteKey(save_key_base_string + POSITION_X_SAVE_KEY_SUFFIX);
        PlayerPrefs.DeleteKey(save_key_base_string + POSITION_Y_SAVE_KEY_SUFFIX);
        PlayerPrefs.DeleteKey(save_key_base_string + POSITION_Z_SAVE_KEY_SUFFIX);
    }

    public static void delete_transform_rotation(string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

		PlayerPrefs.DeleteKey(save_key_base_string + ROTATION_X_SAVE_KEY_SUFFIX);
		PlayerPrefs.DeleteKey(save_key_base_string + ROTATION_Y_SAVE_KEY_SUFFIX);
		PlayerPrefs.DeleteKey(save_key_base_string + ROTATION_Z_SAVE_KEY_SUFFIX);
    }

    public static void delete_transform_scale(string save_key_base_string)
    {
        if (string.IsNullOrEmpty(save_key_base_string))
        {
            return;
        }

        PlayerPrefs.DeleteKey(save_key_base_string + SCALE_X_SAVE_KEY_SUFFIX);
        PlayerPrefs.DeleteKey(save_key_base_string + SCALE_Y_SAVE_KEY_SUFFIX);
        PlayerPrefs.DeleteKey(save_key_base_string + SCALE_Z_SAVE_KEY_SUFFIX);
    }

    /// <summary>
    /// Stores true as 1 and false as 0. Unlike the transform helpers, this does not check the key.
    /// </summary>
    public static void save_bool(string key_name, bool save_value)
    {
        int int_save_value = save_value ? 1 : 0;
        PlayerPrefs.SetInt(key_name, int_save_value);
    }

    public static bool load_bool(string key_name, bool default_value = false)
    {
        // Only a stored 1 reads as true, so a stored 2 or -1 reads as false. The default is used
        // only when the key is missing.
        return PlayerPrefs.GetInt(key_name, default_value ? 1 : 0) == 1;
    }

    /// <summary>
    /// Reads an enum stored as its integer value. The default is first turned into its int by
    /// round-tripping its name through Enum.Parse. If that int is not a defined member, the stored
    /// key is not read at all.
    /// </summary>
    public static T get_enum<T>(string save_key, T default_value = default(T)) where T : struct, IConvertible
    {
        Type values_holder = typeof(T);
        if (!values_holder.IsEnum)
        {
            return default_value;
        }

        int default_value_int = (int)Enum.Parse(values_holder, default_value.ToString());

        if (!Enum.IsDefined(values_holder, default_value_int))
        {
            return default_value;
        }

        // A stored int with no matching member, such as 7 for an enum whose values run from 0 to
        // 3, yields the default instead of an out-of-range enum.
        int load_value_int = PlayerPrefs.GetInt(save_key, default_value_int);
        if (!Enum.IsDefined(values_holder, load_value_int))
        {
            return default_value;
        }

        // Parsing the digits back, for example "2", gives the member whose value is 2.
        return (T)Enum.Parse(values_holder, load_value_int.ToString());
    }

    public static void set_enum<T>(string save_key, T value) where T : struct, IConvertible
    {
        Type values_holder = typeof (T);
        if (!values_holder.IsEnum)
        {
            return;
        }

        // A value that is not a defined member is dropped without being written, so the key keeps
        // whatever it held before.
        int value_int = (int)Enum.Parse(values_holder, value.ToString());
        if (!Enum.IsDefined(values_holder, value_int))
        {
            return;
        }

        PlayerPrefs.SetInt(save_key, value_int);
    }

    /// <summary>
    /// Dates are stored as the decimal text of DateTime.ToBinary, which packs the tick count
    /// together with the DateTimeKind.
    /// </summary>
    public static DateTime get_date(string save_key, DateTime default_date = new DateTime())
    {
        if (string.IsNullOrEmpty(save_key))
        {
            return default_date;
        }
        if (!PlayerPrefs.HasKey(save_key))
        {
            return default_date;
        }

        string binrep = PlayerPrefs.GetString(save_key, default_date.ToBinary().ToString());
        long l;
        // Text that does not parse as a long gives the default.
        if (!long.TryParse(binrep, out l))
        {
            return default_date;
        }

        // DateTime.FromBinary rejects some longs, for example ones whose tick count is out of
        // range. Any such exception also falls back to the default.
        try
        {
            return DateTime.FromBinary(l);
        }
        catch (System.Exception)
        {          
        }

        return default_date;
    }

    /// <summary>
    /// Writes without checking the key, so this pairs with get_date only when the same non-empty
    /// key is used.
    /// </summary>
    public static void set_date(string key, DateTime date)
    {
        PlayerPrefs.SetString(key, date.ToBinary().ToString());
    }

    /// <summary>
    /// Time spans are stored as the decimal text of their tick count, so one second is saved as
    /// "10000000".
    /// </summary>
    public static TimeSpan get_time_span(string save_key, TimeSpan default_time_span = new TimeSpan())
    {
        if (string.IsNullOrEmpty(save_key))
        {
            return default_time_span;
        }
        if (!PlayerPrefs.HasKey(save_key))
        {
            return default_time_span;
        }
        string time_span_ticks = PlayerPrefs.GetString(save_key, default_time_span.Ticks.ToString());
        long time_span_ticks_long;
        if (!long.TryParse(time_span_ticks, out time_span_ticks_long))
        {
            return default_time_span;
        }

        // Any exception while building the span also returns the default.
        try
        {
            return TimeSpan.FromTicks(time_span_ticks_long);
        }
        catch (System.Exception)
        {          
        }

        return default_time_span;
    }

    public static void set_time_span(string key, TimeSpan time_span)
    {
        PlayerPrefs.SetString(key, time_span.Ticks.ToString());
    }
}
