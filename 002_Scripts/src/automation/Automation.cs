using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Test-automation mode. Off unless the host's setting COIN_DOZER_AUTOMATION is set to anything but "0" (or "false").
/// Its options come from the setting COIN_DOZER_AUTOMATION_CONFIG, a JSON object (e.g. {"DataRequestMenuOrigin":[0,0]}).
/// </summary>
public class Automation : Singleton<Automation>
{
	private const string ENABLED_SETTING = "COIN_DOZER_AUTOMATION";
	private const string CONFIG_SETTING = "COIN_DOZER_AUTOMATION_CONFIG";

	public Automation()
	{
		string enabled_setting = Environment.GetEnvironmentVariable(ENABLED_SETTING);
		IsEnabled = !string.IsNullOrEmpty(enabled_setting) && enabled_setting.Trim() != "0" && enabled_setting.Trim().ToLowerInvariant() != "false";

		ConfigOptions = new Dictionary<string, object>();
		Hashtable config = JSONUtility.decode_json(Environment.GetEnvironmentVariable(CONFIG_SETTING)) as Hashtable;
		if (config != null)
		{
			foreach (DictionaryEntry entry in config)
			{
				ConfigOptions[entry.Key.ToString()] = entry.Value;
			}
		}
	}

	public bool IsEnabled { get; private set; }

	public Dictionary<string, object> ConfigOptions { get; private set; }

	/// <summary> Writes a named record for the automation harness to the log, as JSON. </summary>
	public static void log(string name, Dictionary<string, object> data)
	{
		Debug.Log(string.Format("Automation: {0} {1}", name, JSONUtility.encode_json(data)));
	}
}
