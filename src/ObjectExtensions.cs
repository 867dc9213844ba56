using System.Collections;

/// <summary>
/// Extension methods that read a decoded JSON value (Prime31 or MiniJSON) as a table or a list.
/// </summary>
public static class ObjectExtensions
{
	/// <summary>
	/// Gets the value as a hashtable.
	/// </summary>
	/// <returns>
	///		The value itself when it is a hashtable; a copy of any other dictionary (its values kept
	///		as they are); a new empty hashtable for null or any other value.
	/// </returns>
	public static Hashtable ToHashtable(this object value)
	{
		Hashtable hashtable = value as Hashtable;
		if (hashtable != null)
			return hashtable;

		hashtable = new Hashtable();
		IDictionary dictionary = value as IDictionary;
		if (dictionary != null)
		{
			foreach (DictionaryEntry entry in dictionary)
				hashtable[entry.Key] = entry.Value;
		}
		return hashtable;
	}

	/// <summary>
	/// Gets the value as an array list.
	/// </summary>
	/// <returns>
	///		The value itself when it is an array list; a copy of any other collection other than text
	///		or a dictionary; a new empty list for null or any other value.
	/// </returns>
	public static ArrayList ToArrayList(this object value)
	{
		ArrayList list = value as ArrayList;
		if (list != null)
			return list;

		list = new ArrayList();
		if (value is IEnumerable && !(value is string) && !(value is IDictionary))
		{
			foreach (object entry in (IEnumerable)value)
				list.Add(entry);
		}
		return list;
	}
}
