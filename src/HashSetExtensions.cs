using System.Collections.Generic;

/// <summary>
/// Extension methods for hash sets.
/// </summary>
public static class HashSetExtensions
{
	/// <summary>
	/// Gets if the set is null or holds no entry.
	/// </summary>
	public static bool IsEmpty<T>(this HashSet<T> set)
	{
		return set == null || set.Count == 0;
	}
}
