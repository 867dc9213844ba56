// Shared JSON reader and writer behind the Prime31 JSON and MiniJSON replacements (not a plug-in of its own);
// hands the parsing and writing on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace PluginJson
{
	/// <summary>
	/// Turns JSON text into plain containers and back. Objects become Dictionary&lt;string, object&gt; or Hashtable,
	/// arrays List&lt;object&gt; or ArrayList; integers that fit become long, other numbers double.
	/// </summary>
	internal static class JsonCodec
	{
		private static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		private static readonly JsonWriterOptions writeOptions = new JsonWriterOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			SkipValidation = true
		};

		/// <summary>
		/// Decodes the text; null for null, empty or malformed text.
		/// </summary>
		public static object Decode(string json, bool hashtables)
		{
			if (string.IsNullOrEmpty(json))
				return null;

			try
			{
				using (JsonDocument document = JsonDocument.Parse(json, readOptions))
					return Convert(document.RootElement, hashtables);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object Convert(JsonElement element, bool hashtables)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				if (hashtables)
				{
					Hashtable table = new Hashtable();
					foreach (JsonProperty property in element.EnumerateObject())
						table[property.Name] = Convert(property.Value, true);
					return table;
				}
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject())
					dictionary[property.Name] = Convert(property.Value, false);
				return dictionary;
			case JsonValueKind.Array:
				if (hashtables)
				{
					ArrayList arrayList = new ArrayList();
					foreach (JsonElement item in element.EnumerateArray())
						arrayList.Add(Convert(item, true));
					return arrayList;
				}
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(Convert(item, false));
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long integer;
				if (element.TryGetInt64(out integer))
					return integer;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		/// <summary>
		/// Encodes dictionaries, lists and arrays, strings, numbers, bools and null; enums are written as their number,
		/// dates in round-trip form and any other object as its ToString text.
		/// </summary>
		public static string Encode(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, writeOptions))
					Write(writer, value);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
				return;
			}

			switch (value)
			{
			case string text:
				writer.WriteStringValue(text);
				return;
			case bool flag:
				writer.WriteBooleanValue(flag);
				return;
			case char character:
				writer.WriteStringValue(character.ToString());
				return;
			case Enum enumValue:
				writer.WriteNumberValue(System.Convert.ToInt64(enumValue, CultureInfo.InvariantCulture));
				return;
			case float single:
				if (float.IsNaN(single) || float.IsInfinity(single))
					writer.WriteNullValue();
				else
					writer.WriteNumberValue(single);
				return;
			case double real:
				if (double.IsNaN(real) || double.IsInfinity(real))
					writer.WriteNullValue();
				else
					writer.WriteNumberValue(real);
				return;
			case decimal money:
				writer.WriteNumberValue(money);
				return;
			case ulong big:
				writer.WriteNumberValue(big);
				return;
			case sbyte or byte or short or ushort or int or uint or long:
				writer.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
				return;
			case DateTime date:
				writer.WriteStringValue(date.ToString("o", CultureInfo.InvariantCulture));
				return;
			case IDictionary dictionary:
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					writer.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
				return;
			case IEnumerable list:
				writer.WriteStartArray();
				foreach (object item in list)
					Write(writer, item);
				writer.WriteEndArray();
				return;
			default:
				writer.WriteStringValue(System.Convert.ToString(value, CultureInfo.InvariantCulture));
				return;
			}
		}
	}
}
