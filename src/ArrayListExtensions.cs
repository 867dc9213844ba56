using System.Collections;

/// <summary>
/// Extension methods for the array lists of the save game and the decoded JSON files.
/// </summary>
public static class ArrayListExtensions
{
	/// <summary>
	/// Gets if the list holds at least one entry.
	/// </summary>
	public static bool IsFilled(this ArrayList list)
	{
		return list != null && list.Count > 0;
	}

	/// <summary>
	/// Gets if the list is null or holds no entry.
	/// </summary>
	public static bool IsEmpty(this ArrayList list)
	{
		return list == null || list.Count == 0;
	}

	/// <summary>
	/// Sets the value at the index; an index past the end grows the list, filling the gap with null.
	/// </summary>
	public static void Set(this ArrayList list, int index, object value)
	{
		while (list.Count <= index)
			list.Add(null);

		list[index] = value;
	}

	/// <summary>
	/// Gets the entry at the index as a hashtable. A stored dictionary is converted and stored back.
	/// </summary>
	/// <returns>
	///		The stored hashtable itself; a new empty hashtable when the index is out of range or the
	///		entry is no dictionary.
	/// </returns>
	public static Hashtable GetHashtable(this ArrayList list, int index)
	{
		if (list == null || index < 0 || index >= list.Count)
			return new Hashtable();

		object value = list[index];
		if (value is IDictionary && !(value is Hashtable))
			list[index] = value = value.ToHashtable();

		return value as Hashtable ?? new Hashtable();
	}

	/// <summary>
	/// Gets the entry at the index as a list. A stored list of another type is converted and stored
	/// back.
	/// </summary>
	/// <returns>
	///		The stored list itself; a new empty list when the index is out of range or the entry is
	///		no list.
	/// </returns>
	public static ArrayList GetArrayList(this ArrayList list, int index)
	{
		if (list == null || index < 0 || index >= list.Count)
			return new ArrayList();

		object value = list[index];
		if (value is IList && !(value is ArrayList))
			list[index] = value = value.ToArrayList();

		return value as ArrayList ?? new ArrayList();
	}
}
