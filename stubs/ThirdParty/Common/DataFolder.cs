// SDK stand-ins (stubs/ThirdParty): own code, not any SDK's.
// Shared helper, stands in for no SDK itself: what the device keeps between runs (the device's ids), as JSON files in
// the data folder (UnityEngine.Application.persistentDataPath).
// Without a data folder the values live in memory for the run only.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ThirdParty
{
	public static class DataFolder
	{
		public const string DEVICE_FILE_NAME = "device_ids.json";

		private static readonly Dictionary<string, JObject> s_memory_files = new Dictionary<string, JObject>();

		/// <summary>The data folder, or null when there is none.</summary>
		public static string get_path()
		{
			string path = null;
			try
			{
				path = Application.persistentDataPath;
			}
			catch (Exception)
			{
			}
			return string.IsNullOrEmpty(path) ? null : path;
		}

		/// <summary>A value kept in the device file, made by make() the first time and kept from then on.</summary>
		public static string get_or_make_value(string key, Func<string> make)
		{
			lock (s_memory_files)
			{
				JObject values = read_json(DEVICE_FILE_NAME);
				JToken token;
				if (values.TryGetValue(key, out token) && token.Type == JTokenType.String && !string.IsNullOrEmpty((string)token))
				{
					return (string)token;
				}
				string value = make();
				values[key] = value;
				write_json(DEVICE_FILE_NAME, values);
				return value;
			}
		}

		/// <summary>The JSON object kept in a file of the data folder (an empty one if there is none yet).</summary>
		public static JObject read_json(string file_name)
		{
			lock (s_memory_files)
			{
				string folder = get_path();
				JObject cached;
				if (s_memory_files.TryGetValue(memory_key(folder, file_name), out cached))
				{
					return (JObject)cached.DeepClone();
				}
				JObject result = new JObject();
				if (folder != null)
				{
					string file = Path.Combine(folder, file_name);
					try
					{
						if (File.Exists(file))
						{
							result = JObject.Parse(File.ReadAllText(file));
						}
					}
					catch (Exception)
					{
						result = new JObject();
					}
				}
				s_memory_files[memory_key(folder, file_name)] = (JObject)result.DeepClone();
				return result;
			}
		}

		public static void write_json(string file_name, JObject value)
		{
			lock (s_memory_files)
			{
				string folder = get_path();
				s_memory_files[memory_key(folder, file_name)] = (JObject)value.DeepClone();
				if (folder == null)
				{
					return;
				}
				try
				{
					Directory.CreateDirectory(folder);
					File.WriteAllText(Path.Combine(folder, file_name), value.ToString());
				}
				catch (Exception)
				{
				}
			}
		}

		internal static void reset()
		{
			lock (s_memory_files)
			{
				s_memory_files.Clear();
			}
		}

		// the values are kept per data folder, so a second run with another folder starts afresh
		private static string memory_key(string folder, string file_name)
		{
			return (folder ?? string.Empty) + "|" + file_name;
		}
	}
}
