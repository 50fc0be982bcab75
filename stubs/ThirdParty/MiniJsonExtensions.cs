// SDK stand-ins (stubs/ThirdParty): own code written from the game's calls, not MiniJSON's.
// Stands in for MiniJSON's extension class in the snake_case form the game calls: x.to_json() (or
// MiniJsonExtensions.to_json(x)) on a Hashtable or a string-keyed dictionary, and json.hash_table_from_json().
// The JSON itself is written and read by Newtonsoft.Json; the values follow MiniJSON's rules:
//  - writing: dictionaries become objects (keys as strings), other enumerables arrays, strings and chars strings,
//    bool true/false, numbers numbers, null null, anything else (enums included) the string of its ToString();
//  - reading: objects become Hashtable, arrays ArrayList, whole numbers long, other numbers double, strings string,
//    true/false bool, null null; text that is not a JSON object gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class MiniJsonExtensions
{
	public static string to_json(this Hashtable value)
	{
		return serialize(value);
	}

	public static string to_json(this IDictionary<string, object> value)
	{
		return serialize(value);
	}

	public static string to_json(this IDictionary<string, string> value)
	{
		return serialize(value);
	}

	/// <summary>The JSON object in the text as a Hashtable (nested objects Hashtable, arrays ArrayList), or null.</summary>
	public static Hashtable hash_table_from_json(this string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		try
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				JToken token = JToken.ReadFrom(reader);
				while (reader.Read())
				{
					if (reader.TokenType != JsonToken.Comment)
					{
						return null;
					}
				}
				return from_token(token) as Hashtable;
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static string serialize(object value)
	{
		return value == null ? "null" : to_token(value).ToString(Formatting.None);
	}

	private static JToken to_token(object value)
	{
		if (value == null)
		{
			return JValue.CreateNull();
		}
		if (value is string)
		{
			return new JValue((string)value);
		}
		if (value is char)
		{
			return new JValue(value.ToString());
		}
		if (value is bool)
		{
			return new JValue((bool)value);
		}
		if (value is float || value is double || value is decimal)
		{
			return new JValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}
		if (value is ulong)
		{
			return new JValue((ulong)value);
		}
		if (value is int || value is uint || value is long || value is short || value is ushort || value is byte || value is sbyte)
		{
			return new JValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		IDictionary dictionary = value as IDictionary;
		if (dictionary != null)
		{
			JObject json_object = new JObject();
			foreach (DictionaryEntry entry in dictionary)
			{
				json_object[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = to_token(entry.Value);
			}
			return json_object;
		}
		IEnumerable list = value as IEnumerable;
		if (list != null)
		{
			JArray json_array = new JArray();
			foreach (object item in list)
			{
				json_array.Add(to_token(item));
			}
			return json_array;
		}
		return new JValue(Convert.ToString(value, CultureInfo.InvariantCulture));
	}

	private static object from_token(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				Hashtable table = new Hashtable();
				foreach (JProperty property in ((JObject)token).Properties())
				{
					table[property.Name] = from_token(property.Value);
				}
				return table;
			case JTokenType.Array:
				ArrayList list = new ArrayList();
				foreach (JToken item in (JArray)token)
				{
					list.Add(from_token(item));
				}
				return list;
			case JTokenType.Integer:
				object integer = ((JValue)token).Value;
				if (integer is long)
				{
					return integer;
				}
				// a whole number too big for a long (Newtonsoft gives a BigInteger): a double, as MiniJSON would
				return double.Parse(token.ToString(Formatting.None), NumberStyles.Float, CultureInfo.InvariantCulture);
			case JTokenType.Float:
				return Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
			case JTokenType.String:
				return (string)token;
			case JTokenType.Boolean:
				return (bool)token;
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return token.ToString();
		}
	}
}
