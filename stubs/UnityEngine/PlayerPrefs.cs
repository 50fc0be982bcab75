// Engine stand-in (not Unity): PlayerPrefs, kept in a text file "PlayerPrefs.txt" in the data folder (Engine.init):
// read at init, written on Save(), when the app is paused and at quit, so a second run with the same folder goes on.
// File format: a header line, then one entry a line: TYPE<tab>KEY<tab>VALUE, TYPE being i (int), f (float) or
// s (string); backslash, tab, carriage return and newline in keys and values are escaped as \\ \t \r \n.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		internal const string k_file_name = "PlayerPrefs.txt";
		const string k_header = "# PlayerPrefs (engine stand-in): TYPE<tab>KEY<tab>VALUE; TYPE i=int f=float s=string";

		struct Entry
		{
			internal char type;
			internal int int_value;
			internal float float_value;
			internal string string_value;
		}

		static readonly Dictionary<string, Entry> s_entries = new Dictionary<string, Entry>(StringComparer.Ordinal);
		static string s_path;
		static bool s_dirty;

		// ---- Unity API ----

		public static void SetInt(string key, int value)
		{
			Entry entry = new Entry();
			entry.type = 'i';
			entry.int_value = value;
			set(key, entry);
		}

		public static int GetInt(string key, int defaultValue)
		{
			Entry entry;
			if (key != null && s_entries.TryGetValue(key, out entry) && entry.type == 'i')
			{
				return entry.int_value;
			}
			return defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static void SetFloat(string key, float value)
		{
			Entry entry = new Entry();
			entry.type = 'f';
			entry.float_value = value;
			set(key, entry);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			Entry entry;
			if (key != null && s_entries.TryGetValue(key, out entry) && entry.type == 'f')
			{
				return entry.float_value;
			}
			return defaultValue;
		}

		public static float GetFloat(string key)
		{
			return GetFloat(key, 0f);
		}

		public static void SetString(string key, string value)
		{
			Entry entry = new Entry();
			entry.type = 's';
			entry.string_value = value ?? "";
			set(key, entry);
		}

		public static string GetString(string key, string defaultValue)
		{
			Entry entry;
			if (key != null && s_entries.TryGetValue(key, out entry) && entry.type == 's')
			{
				return entry.string_value;
			}
			return defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static bool HasKey(string key)
		{
			return key != null && s_entries.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (key != null && s_entries.Remove(key))
			{
				s_dirty = true;
			}
		}

		public static void DeleteAll()
		{
			s_entries.Clear();
			s_dirty = true;
		}

		/// <summary>
		/// Unlike Unity's Save, which always writes to its store, this one writes nothing while
		/// load has not yet set a file path.
		/// </summary>
		public static void Save()
		{
			write();
		}

		static void set(string key, Entry entry)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			s_entries[key] = entry;
			s_dirty = true;
		}

		// ---- engine side ----

		internal static void reset()
		{
			s_entries.Clear();
			s_path = null;
			s_dirty = false;
		}

		/// <summary>Reads the file of the data folder (if any) into memory.</summary>
		internal static void load(string data_folder)
		{
			s_entries.Clear();
			s_dirty = false;
			s_path = Path.Combine(data_folder, k_file_name);
			if (!File.Exists(s_path))
			{
				return;
			}
			string[] lines = File.ReadAllLines(s_path, Encoding.UTF8);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				if (line.Length == 0 || line[0] == '#')
				{
					continue;
				}
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1)
				{
					Debug.LogWarning("PlayerPrefs: skipping a damaged line " + (i + 1) + " of " + s_path);
					continue;
				}
				Entry entry = new Entry();
				entry.type = parts[0][0];
				string key = unescape(parts[1]);
				string value = unescape(parts[2]);
				bool ok = true;
				switch (entry.type)
				{
					case 'i':
						ok = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out entry.int_value);
						break;
					case 'f':
						ok = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out entry.float_value);
						break;
					case 's':
						entry.string_value = value;
						break;
					default:
						ok = false;
						break;
				}
				if (ok)
				{
					// A key that appears twice in the file keeps the value from the later line,
					// because each parsed entry overwrites the earlier one.
					s_entries[key] = entry;
				}
				else
				{
					Debug.LogWarning("PlayerPrefs: skipping a damaged line " + (i + 1) + " of " + s_path);
				}
			}
		}

		/// <summary>Writes the file (when there is a data folder and something changed since the last write).</summary>
		internal static void write()
		{
			if (s_path == null || !s_dirty)
			{
				return;
			}
			List<string> keys = new List<string>(s_entries.Keys);
			keys.Sort(StringComparer.Ordinal);
			StringBuilder text = new StringBuilder();
			text.Append(k_header).Append('\n');
			foreach (string key in keys)
			{
				Entry entry = s_entries[key];
				string value;
				switch (entry.type)
				{
					case 'i':
						value = entry.int_value.ToString(CultureInfo.InvariantCulture);
						break;
					case 'f':
						value = entry.float_value.ToString("R", CultureInfo.InvariantCulture);
						break;
					default:
						value = entry.string_value;
						break;
				}
				text.Append(entry.type).Append('\t').Append(escape(key)).Append('\t').Append(escape(value)).Append('\n');
			}
			string temp = s_path + ".tmp";
			// The text goes to a ".tmp" file first and then replaces the old file, so a write that
			// fails partway leaves the previous file in place.
			File.WriteAllText(temp, text.ToString(), new UTF8Encoding(false));
			if (File.Exists(s_path))
			{
				File.Delete(s_path);
			}
			File.Move(temp, s_path);
			s_dirty = false;
		}

		static string escape(string s)
		{
			StringBuilder result = new StringBuilder(s.Length + 8);
			foreach (char c in s)
			{
				switch (c)
				{
					case '\\': result.Append("\\\\"); break;
					case '\t': result.Append("\\t"); break;
					case '\n': result.Append("\\n"); break;
					case '\r': result.Append("\\r"); break;
					default: result.Append(c); break;
				}
			}
			return result.ToString();
		}

		static string unescape(string s)
		{
			if (s.IndexOf('\\') < 0)
			{
				return s;
			}
			StringBuilder result = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 >= s.Length)
				{
					result.Append(c);
					continue;
				}
				char next = s[++i];
				switch (next)
				{
					case 't': result.Append('\t'); break;
					case 'n': result.Append('\n'); break;
					case 'r': result.Append('\r'); break;
					default: result.Append(next); break;
				}
			}
			return result.ToString();
		}
	}
}
