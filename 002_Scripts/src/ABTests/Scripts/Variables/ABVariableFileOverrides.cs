using System;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Local overrides of the A/B variables, read by init() from the JSON object in ABVariableOverrides.json in
/// Application.persistentDataPath: { "LeanplumName": value, ... } with a bool, number or string value (an array
/// value for an ABVariableArray is an array or a comma-delimited string). A missing file means no overrides.
/// Variables made before the file is loaded take their override when on_override_file_loaded_event fires.
/// </summary>
public class ABVariableFileOverrides : Singleton<ABVariableFileOverrides>
{
	private const string OVERRIDE_FILE_NAME = "ABVariableOverrides.json";
	private const string EXPORT_FILE_NAME = "ABVariableExport.json";

	public static bool VerboseLoggingEnabled = false;

	public static bool ExtremelyVerboseValueLoggingEnabled { get; set; }

	public static event Action on_override_file_loaded_event;

	private Hashtable m_overrides = new Hashtable();

	public bool Loaded { get; private set; }

	/// <summary> Reads the override file (once), then tells the variables made before it was read. </summary>
	public void init()
	{
		if (Loaded)
		{
			return;
		}

		string path = Path.Combine(Application.persistentDataPath, OVERRIDE_FILE_NAME);
		try
		{
			if (File.Exists(path))
			{
				Hashtable overrides = JSONUtility.decode_json(File.ReadAllText(path)) as Hashtable;
				if (overrides != null)
				{
					m_overrides = overrides;
					internal_log(string.Format("ABVariableFileOverrides: {0} overrides read from {1}", m_overrides.Count, path), false);
				}
				else
				{
					Debug.LogWarning("ABVariableFileOverrides: " + path + " is not a JSON object; no overrides.");
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning("ABVariableFileOverrides: could not read " + path + ": " + ex.Message);
		}

		Loaded = true;

		if (on_override_file_loaded_event != null)
		{
			on_override_file_loaded_event();
		}
	}

	public bool? get_bool_variable_override(string name)
	{
		object value = find_override(name);
		if (value == null)
		{
			return null;
		}

		if (value is bool)
		{
			return (bool)value;
		}

		bool result;
		if (bool.TryParse(value.ToString(), out result))
		{
			return result;
		}

		return null;
	}

	public int? get_int_variable_override(string name)
	{
		object value = find_override(name);
		if (value == null)
		{
			return null;
		}

		double result;
		if (double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return (int)Math.Round(result);
		}

		return null;
	}

	public float? get_float_variable_override(string name)
	{
		object value = find_override(name);
		if (value == null)
		{
			return null;
		}

		float result;
		if (float.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
		{
			return result;
		}

		return null;
	}

	/// <summary> The override as a string (an array as its comma-delimited elements), or null when there is none. </summary>
	public string get_string_variable_override(string name)
	{
		object value = find_override(name);
		if (value == null)
		{
			return null;
		}

		IList list = value as IList;
		if (list != null)
		{
			string[] elements = new string[list.Count];
			for (int i = 0; i < list.Count; ++i)
			{
				elements[i] = Convert.ToString(list[i], CultureInfo.InvariantCulture);
			}

			return string.Join(",", elements);
		}

		if (value is bool)
		{
			return (bool)value ? "true" : "false";
		}

		return Convert.ToString(value, CultureInfo.InvariantCulture);
	}

	/// <summary> Writes every A/B variable's value of the given kind as JSON, to the path or, when it is empty, to
	/// ABVariableExport.json in Application.persistentDataPath. </summary>
	public void export_variable_state(string path, ABTestManager.VariableValueType value_type)
	{
		if (string.IsNullOrEmpty(path))
		{
			path = Path.Combine(Application.persistentDataPath, EXPORT_FILE_NAME);
		}

		try
		{
			File.WriteAllText(path, string.Join("\n", ABTestManager.get_all_variables_as_json(Int32.MaxValue, value_type).ToArray()));
			Debug.Log("ABVariableFileOverrides: variable state (" + value_type + ") written to " + path);
		}
		catch (Exception ex)
		{
			Debug.LogWarning("ABVariableFileOverrides: could not write " + path + ": " + ex.Message);
		}
	}

	/// <summary> Logs when verbose logging is on (the extremely verbose messages only when that is on too). </summary>
	public static void internal_log(string message, bool extremely_verbose)
	{
		if (extremely_verbose ? ExtremelyVerboseValueLoggingEnabled : VerboseLoggingEnabled)
		{
			Debug.Log(message);
		}
	}

	private object find_override(string name)
	{
		if (!Loaded || name == null)
		{
			return null;
		}

		return m_overrides[name];
	}
}
