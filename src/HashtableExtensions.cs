using System.Collections;

/// <summary>
/// Extension methods for the hashtables that hold the save game and the decoded JSON files.
/// Values come back as text, as HandleData's converters read them; nested tables and lists come
/// back empty instead of null when a key is missing.
/// </summary>
public static class HashtableExtensions
{
	/// <summary>
	/// Gets if the hashtable holds at least one key.
	/// </summary>
	public static bool IsFilled(this Hashtable hashtable)
	{
		return hashtable != null && hashtable.Count > 0;
	}

	/// <summary>
	/// Gets if the hashtable is null or holds no key.
	/// </summary>
	public static bool IsEmpty(this Hashtable hashtable)
	{
		return hashtable == null || hashtable.Count == 0;
	}

	/// <summary>
	/// Gets the value of the key as text.
	/// </summary>
	/// <returns>
	///		The value's text (numbers in the current culture, booleans as "True"/"False"); null when
	///		the key or the hashtable is missing or the value is null.
	/// </returns>
	public static string Get(this Hashtable hashtable, object key)
	{
		if (hashtable == null || key == null)
			return null;

		object value = hashtable[key];
		return value != null ? value.ToString() : null;
	}

	/// <summary>
	/// Sets the value of the key, adding the key when missing.
	/// </summary>
	public static void Set(this Hashtable hashtable, object key, object value)
	{
		hashtable[key] = value;
	}

	/// <summary>
	/// Sets the value of the key when the condition holds, and removes the key when it does not,
	/// so a table that is saved again drops a value that no longer applies.
	/// </summary>
	public static void SetIf(this Hashtable hashtable, object key, object value, bool condition)
	{
		if (condition)
			hashtable[key] = value;
		else
			hashtable.Remove(key);
	}

	/// <summary>
	/// Removes the key if the hashtable contains it.
	/// </summary>
	public static void SafelyRemove(this Hashtable hashtable, object key)
	{
		if (hashtable != null && key != null && hashtable.ContainsKey(key))
			hashtable.Remove(key);
	}

	/// <summary>
	/// Gets the value of the key as a hashtable. A stored dictionary is converted and stored back,
	/// so later changes reach the parent.
	/// </summary>
	/// <returns>
	///		The stored hashtable itself; a new empty hashtable when the key is missing or holds no
	///		dictionary.
	/// </returns>
	public static Hashtable GetHashtable(this Hashtable hashtable, object key)
	{
		if (hashtable == null || key == null)
			return new Hashtable();

		object value = hashtable[key];
		if (value is IDictionary && !(value is Hashtable))
			hashtable[key] = value = value.ToHashtable();

		return value as Hashtable ?? new Hashtable();
	}

	/// <summary>
	/// Gets the value of the key as a list. A stored list of another type is converted and stored
	/// back, so later changes reach the parent.
	/// </summary>
	/// <returns>
	///		The stored list itself; a new empty list when the key is missing or holds no list.
	/// </returns>
	public static ArrayList GetArrayList(this Hashtable hashtable, object key)
	{
		if (hashtable == null || key == null)
			return new ArrayList();

		object value = hashtable[key];
		if (value is IList && !(value is ArrayList))
			hashtable[key] = value = value.ToArrayList();

		return value as ArrayList ?? new ArrayList();
	}
}
