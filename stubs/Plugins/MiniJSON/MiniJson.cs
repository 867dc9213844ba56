// Replaces MiniJSON (MiniJSON.Json) and the Facebook SDK's copy of it (Facebook.MiniJSON.Json).
using PluginJson;

namespace MiniJSON
{
	/// <summary>
	/// MiniJSON: objects decode to Dictionary&lt;string, object&gt;, arrays to List&lt;object&gt;, integers to long and
	/// other numbers to double.
	/// </summary>
	public static class Json
	{
		/// <summary>
		/// Decodes JSON text; null when the text is empty or not JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			return JsonCodec.Decode(json, false);
		}
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>
	/// The Facebook SDK's MiniJSON, decoding as <see cref="global::MiniJSON.Json"/> does.
	/// </summary>
	public static class Json
	{
		/// <summary>
		/// Decodes JSON text; null when the text is empty or not JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			return JsonCodec.Decode(json, false);
		}

		/// <summary>
		/// Encodes dictionaries, lists, strings, numbers, bools and null to JSON text.
		/// </summary>
		public static string Serialize(object obj)
		{
			return JsonCodec.Encode(obj);
		}
	}
}
