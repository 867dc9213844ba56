using System.Collections.Generic;

/// <summary>
/// Extension methods for generic dictionaries.
/// </summary>
public static class DictionaryExtensions
{
	/// <summary>
	/// Gets if the dictionary holds at least one key.
	/// </summary>
	public static bool IsFilled<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
	{
		return dictionary != null && dictionary.Count > 0;
	}

	/// <summary>
	/// Gets if the dictionary is null or holds no key.
	/// </summary>
	public static bool IsEmpty<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
	{
		return dictionary == null || dictionary.Count == 0;
	}

	/// <summary>
	/// Gets the value of the key, or the fallback when the key is null or missing.
	/// </summary>
	public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue fallback = default(TValue))
	{
		TValue value;
		return key != null && dictionary != null && dictionary.TryGetValue(key, out value) ? value : fallback;
	}

	/// <summary>
	/// Sets the value of the key, adding the key when missing.
	/// </summary>
	public static void Set<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
	{
		dictionary[key] = value;
	}
}
