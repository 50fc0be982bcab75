using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary> The project's JSON wrapper: objects decode to Hashtable (arrays inside to ArrayList) through the
/// MiniJSON extensions; any value encodes to its JSON text. </summary>
public static class JSONUtility
{
	public static object decode_json(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}

		return json.hash_table_from_json();
	}

	public static string encode_json(object value)
	{
		StringBuilder sb = new StringBuilder();
		encode_value(value, sb);
		return sb.ToString();
	}

	private static void encode_value(object value, StringBuilder sb)
	{
		if (value == null)
		{
			sb.Append("null");
		}
		else if (value is string || value is char || value is Enum)
		{
			encode_string(value.ToString(), sb);
		}
		else if (value is bool)
		{
			sb.Append((bool)value ? "true" : "false");
		}
		else if (value is float)
		{
			sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is double || value is decimal)
		{
			sb.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is IConvertible)
		{
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else if (value is IDictionary)
		{
			IDictionary dictionary = (IDictionary)value;
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in dictionary)
			{
				if (!first)
				{
					sb.Append(',');
				}

				encode_string(entry.Key.ToString(), sb);
				sb.Append(':');
				encode_value(entry.Value, sb);
				first = false;
			}

			sb.Append('}');
		}
		else if (value is IEnumerable)
		{
			sb.Append('[');
			bool first = true;
			foreach (object element in (IEnumerable)value)
			{
				if (!first)
				{
					sb.Append(',');
				}

				encode_value(element, sb);
				first = false;
			}

			sb.Append(']');
		}
		else
		{
			encode_string(value.ToString(), sb);
		}
	}

	private static void encode_string(string text, StringBuilder sb)
	{
		sb.Append('"');
		foreach (char c in text)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						sb.Append(c);
					}
					break;
			}
		}

		sb.Append('"');
	}
}
