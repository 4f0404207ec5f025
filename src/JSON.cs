using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Plain JSON reader and writer for the framework's untyped data: objects become Hashtables,
/// arrays ArrayLists. Whole numbers come back as int when they fit, otherwise long; the rest as
/// double.
/// </summary>
public static class JSON
{
	#region Decode

	public static object JsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}

		int index = 0;
		bool success = true;
		object value = ParseValue(json, ref index, ref success);

		SkipWhitespace(json, ref index);

		if (!success || index < json.Length)
		{
			return null;
		}

		return value;
	}

	private static object ParseValue(string json, ref int index, ref bool success)
	{
		SkipWhitespace(json, ref index);

		if (index >= json.Length)
		{
			success = false;
			return null;
		}

		char c = json[index];

		if (c == '{')
		{
			return ParseObject(json, ref index, ref success);
		}
		if (c == '[')
		{
			return ParseArray(json, ref index, ref success);
		}
		if (c == '"')
		{
			return ParseString(json, ref index, ref success);
		}
		if (c == '-' || (c >= '0' && c <= '9'))
		{
			return ParseNumber(json, ref index, ref success);
		}
		if (string.CompareOrdinal(json, index, "true", 0, 4) == 0)
		{
			index += 4;
			return true;
		}
		if (string.CompareOrdinal(json, index, "false", 0, 5) == 0)
		{
			index += 5;
			return false;
		}
		if (string.CompareOrdinal(json, index, "null", 0, 4) == 0)
		{
			index += 4;
			return null;
		}

		success = false;
		return null;
	}

	private static Hashtable ParseObject(string json, ref int index, ref bool success)
	{
		Hashtable table = new Hashtable();
		index++;

		while (success)
		{
			SkipWhitespace(json, ref index);

			if (index >= json.Length)
			{
				success = false;
				break;
			}

			if (json[index] == '}')
			{
				index++;
				return table;
			}

			if (json[index] == ',')
			{
				index++;
				continue;
			}

			string key = ParseString(json, ref index, ref success);
			SkipWhitespace(json, ref index);

			if (!success || index >= json.Length || json[index] != ':')
			{
				success = false;
				break;
			}

			index++;
			table[key] = ParseValue(json, ref index, ref success);
		}

		return null;
	}

	private static ArrayList ParseArray(string json, ref int index, ref bool success)
	{
		ArrayList list = new ArrayList();
		index++;

		while (success)
		{
			SkipWhitespace(json, ref index);

			if (index >= json.Length)
			{
				success = false;
				break;
			}

			if (json[index] == ']')
			{
				index++;
				return list;
			}

			if (json[index] == ',')
			{
				index++;
				continue;
			}

			list.Add(ParseValue(json, ref index, ref success));
		}

		return null;
	}

	private static string ParseString(string json, ref int index, ref bool success)
	{
		if (index >= json.Length || json[index] != '"')
		{
			success = false;
			return null;
		}

		StringBuilder sb = new StringBuilder();
		index++;

		while (index < json.Length)
		{
			char c = json[index++];

			if (c == '"')
			{
				return sb.ToString();
			}

			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}

			if (index >= json.Length)
			{
				break;
			}

			c = json[index++];

			switch (c)
			{
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					if (index + 4 > json.Length)
					{
						success = false;
						return null;
					}
					sb.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber));
					index += 4;
					break;
				default: sb.Append(c); break;
			}
		}

		success = false;
		return null;
	}

	private static object ParseNumber(string json, ref int index, ref bool success)
	{
		int start = index;
		bool isWhole = true;

		while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) != -1)
		{
			if (json[index] == '.' || json[index] == 'e' || json[index] == 'E')
			{
				isWhole = false;
			}
			index++;
		}

		string number = json.Substring(start, index - start);

		if (isWhole)
		{
			long longValue;
			if (long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue))
			{
				if (longValue >= int.MinValue && longValue <= int.MaxValue)
				{
					return (int)longValue;
				}
				return longValue;
			}
		}

		double doubleValue;
		if (double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
		{
			return doubleValue;
		}

		success = false;
		return null;
	}

	private static void SkipWhitespace(string json, ref int index)
	{
		while (index < json.Length && char.IsWhiteSpace(json[index]))
		{
			index++;
		}
	}

	#endregion

	#region Encode

	public static string JsonEncode(object value)
	{
		StringBuilder sb = new StringBuilder();
		SerializeValue(value, sb);
		return sb.ToString();
	}

	private static void SerializeValue(object value, StringBuilder sb)
	{
		if (value == null)
		{
			sb.Append("null");
		}
		else if (value is string)
		{
			SerializeString((string)value, sb);
		}
		else if (value is bool)
		{
			sb.Append((bool)value ? "true" : "false");
		}
		else if (value is IDictionary)
		{
			IDictionary dictionary = (IDictionary)value;
			bool first = true;
			sb.Append('{');
			foreach (DictionaryEntry entry in dictionary)
			{
				if (!first)
				{
					sb.Append(',');
				}
				SerializeString(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), sb);
				sb.Append(':');
				SerializeValue(entry.Value, sb);
				first = false;
			}
			sb.Append('}');
		}
		else if (value is IEnumerable)
		{
			bool first = true;
			sb.Append('[');
			foreach (object item in (IEnumerable)value)
			{
				if (!first)
				{
					sb.Append(',');
				}
				SerializeValue(item, sb);
				first = false;
			}
			sb.Append(']');
		}
		else if (value is Enum)
		{
			SerializeString(value.ToString(), sb);
		}
		else if (value is char)
		{
			SerializeString(value.ToString(), sb);
		}
		else if (value is float || value is double || value is decimal)
		{
			sb.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is IConvertible)
		{
			sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else
		{
			SerializeString(value.ToString(), sb);
		}
	}

	private static void SerializeString(string value, StringBuilder sb)
	{
		sb.Append('"');
		foreach (char c in value)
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

	#endregion
}
