// Replaces Prime31's JSON class (P31RestKit): decode and encode, with its SimpleJson switch.
using System.Collections;
using PluginJson;

namespace Prime31
{
	/// <summary>
	/// JSON decoding and encoding. With <see cref="useSimpleJson"/> set (HandleData and the dialog editor set it)
	/// objects decode to Dictionary&lt;string, object&gt; and arrays to List&lt;object&gt;, as SimpleJson gives them;
	/// otherwise to Hashtable and ArrayList. Integers decode to long, other numbers to double.
	/// </summary>
	public static class Json
	{
		/// <summary>
		/// Decode with SimpleJson's containers instead of Hashtable and ArrayList.
		/// </summary>
		public static bool useSimpleJson;

		/// <summary>
		/// Decodes JSON text; null when the text is empty or not JSON.
		/// </summary>
		public static object decode(string json)
		{
			return JsonCodec.Decode(json, !useSimpleJson);
		}

		/// <summary>
		/// Encodes a value (dictionaries, lists, strings, numbers, bools, null) to JSON text.
		/// </summary>
		public static string jsonEncode(object obj)
		{
			return JsonCodec.Encode(obj);
		}
	}

	/// <summary>
	/// The JSON extension methods of P31RestKit.
	/// </summary>
	public static class JsonExtensions
	{
		/// <summary>
		/// Encodes the dictionary to JSON text.
		/// </summary>
		public static string toJson(this IDictionary obj)
		{
			return JsonCodec.Encode(obj);
		}

		/// <summary>
		/// Decodes JSON text with Hashtable and ArrayList containers and returns it as T; default(T) when the text
		/// is not JSON or not a T.
		/// </summary>
		public static T jsonDecode<T>(this string json)
		{
			object value = JsonCodec.Decode(json, true);
			return value is T ? (T)value : default(T);
		}
	}
}
