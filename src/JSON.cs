/*
 * Both directions recurse, one call per nesting level. Encoding goes by runtime type: any
 * IDictionary becomes an object with invariant-text keys, any other non-string IEnumerable becomes
 * an array, and numeric types become numbers. Everything else, enums included, is written as the
 * text of ToString.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

/// <summary>
/// JSON for the framework's untyped data: objects become Hashtables, arrays ArrayLists. Whole
/// numbers come back as int when they fit, otherwise long; the rest as double. Text that is not
/// JSON decodes to null. Reading and writing are handed on to System.Text.Json.
/// </summary>
public static class JSON
{
	public static object JsonDecode(string json)
	{
		// Null gives null without parsing; an empty or blank string makes Parse throw a
		// JsonException, which also ends as null.
		if (json == null)
		{
			return null;
		}

		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				// The whole tree is copied out before the document is disposed, because
				// JsonElement values are valid only while it lives.
				return FromElement(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object FromElement(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					// A repeated property name keeps its last value.
					table[property.Name] = FromElement(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(FromElement(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				int intValue;
				long longValue;
				// Example: 7 gives int 7, 3000000000 gives long 3000000000, and 1.5 gives double
				// 1.5.
				if (element.TryGetInt32(out intValue))
				{
					return intValue;
				}
				if (element.TryGetInt64(out longValue))
				{
					return longValue;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	public static string JsonEncode(object value)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
			{
				Write(writer, value);
			}
			// The writer is disposed, which flushes it, before the stream is read; reading earlier
			// could miss buffered bytes.
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private static void Write(Utf8JsonWriter writer, object value)
	{
		// Dictionaries are tested first because they are enumerable too; strings are excluded
		// below so they are written as text, not as arrays of characters.
		if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IEnumerable && !(value is string))
		{
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value)
			{
				Write(writer, item);
			}
			writer.WriteEndArray();
		}
		else if (value == null)
		{
			writer.WriteNullValue();
		}
		else if (value is bool)
		{
			writer.WriteBooleanValue((bool)value);
		}
		else if (value is float || value is double || value is decimal)
		{
			// float goes through double, so 0.1f is written as 0.10000000149011612.
			writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}
		else if (!(value is Enum) && Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.UInt64)
		{
			// Type.GetTypeCode gives an enum its underlying integer code, hence the explicit Enum
			// test; integers go through decimal, so long and ulong values are written exactly.
			writer.WriteNumberValue(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
		}
		else
		{
			writer.WriteStringValue(value.ToString());
		}
	}
}
