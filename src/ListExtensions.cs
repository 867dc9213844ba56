using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Extension methods for generic lists. Every method accepts a null list where it reads one.
/// </summary>
public static class ListExtensions
{
	/// <summary>
	/// Gets if the list holds at least one entry.
	/// </summary>
	public static bool IsFilled<T>(this List<T> list)
	{
		return list != null && list.Count > 0;
	}

	/// <summary>
	/// Gets if the list is null or holds no entry.
	/// </summary>
	public static bool IsEmpty<T>(this List<T> list)
	{
		return list == null || list.Count == 0;
	}

	/// <summary>
	/// Gets the first entry, or the default value when the list is empty.
	/// </summary>
	public static T First<T>(this List<T> list)
	{
		return list.IsFilled() ? list[0] : default(T);
	}

	/// <summary>
	/// Gets the last entry, or the default value when the list is empty.
	/// </summary>
	public static T Last<T>(this List<T> list)
	{
		return list.IsFilled() ? list[list.Count - 1] : default(T);
	}

	/// <summary>
	/// Gets an entry picked with UnityEngine.Random, or the default value when the list is empty.
	/// </summary>
	public static T RandomEntry<T>(this List<T> list)
	{
		return list.IsFilled() ? list[UnityEngine.Random.Range(0, list.Count)] : default(T);
	}

	/// <summary>
	/// Gets if the index points at an entry of the list.
	/// </summary>
	public static bool HasIndex<T>(this List<T> list, int index)
	{
		return list != null && index >= 0 && index < list.Count;
	}

	/// <summary>
	/// Performs the action on every entry. The entries are taken before the first call, so the
	/// action may add to or remove from the list.
	/// </summary>
	public static void HandleAction<T>(this List<T> list, Action<T> action)
	{
		if (list == null)
			return;

		foreach (T entry in list.ToArray())
			action(entry);
	}

	/// <summary>
	/// Performs the action on every entry that matches. The entries are taken before the first
	/// call, and each one is matched just before its action.
	/// </summary>
	public static void HandleAction<T>(this List<T> list, Predicate<T> match, Action<T> action)
	{
		if (list == null)
			return;

		foreach (T entry in list.ToArray())
		{
			if (match(entry))
				action(entry);
		}
	}

	/// <summary>
	/// Performs the action on every entry from the last to the first, so the action may remove the
	/// entry it is given.
	/// </summary>
	public static void HandleActionReversed<T>(this List<T> list, Action<T> action)
	{
		if (list == null)
			return;

		for (int i = list.Count - 1; i >= 0; i--)
		{
			if (i < list.Count)
				action(list[i]);
		}
	}

	/// <summary>
	/// Performs the action on every entry, such as clearing or removing it elsewhere, and then
	/// empties the list. A null list (never filled) is left alone.
	/// </summary>
	public static void Clear<T>(this List<T> list, Action<T> action)
	{
		if (list == null)
			return;

		foreach (T entry in list.ToArray())
			action(entry);

		list.Clear();
	}

	/// <summary>
	/// Adds the entry unless the list already contains it.
	/// </summary>
	public static void SafelyAdd<T>(this List<T> list, T entry)
	{
		if (!list.Contains(entry))
			list.Add(entry);
	}

	/// <summary>
	/// Removes the entry, as often as the list contains it.
	/// </summary>
	public static void SafelyRemove<T>(this List<T> list, T entry)
	{
		if (list != null)
			list.RemoveAll(e => EqualityComparer<T>.Default.Equals(e, entry));
	}

	/// <summary>
	/// Adds every entry of the collection in order; a null collection adds nothing.
	/// </summary>
	public static void AddMultiple<T>(this List<T> list, IEnumerable<T> entries)
	{
		if (entries != null)
			list.AddRange(entries);
	}

	/// <summary>
	/// Puts the replacement in the place of the original entry. Nothing changes when the original
	/// is not in the list.
	/// </summary>
	public static void Replace<T>(this List<T> list, T original, T replacement)
	{
		int index = list.IndexOf(original);
		if (index >= 0)
			list[index] = replacement;
	}

	/// <summary>
	/// Moves the entry to the index, clamped to the list. Nothing changes when the entry is not in
	/// the list.
	/// </summary>
	public static void Reposition<T>(this List<T> list, T entry, int index)
	{
		if (!list.Remove(entry))
			return;

		list.Insert(UnityEngine.Mathf.Clamp(index, 0, list.Count), entry);
	}

	/// <summary>
	/// Resizes the list to the count, removing entries from the end or adding new instances (the
	/// default value for value types), as the editors' count fields do before copying data in.
	/// </summary>
	public static void Update<T>(this List<T> list, int count)
	{
		if (count < 0)
			count = 0;

		if (list.Count > count)
			list.RemoveRange(count, list.Count - count);

		while (list.Count < count)
			list.Add(CreateEntry<T>());
	}

	/// <summary>
	/// Resizes the list to the count, removing entries from the end or adding the value.
	/// </summary>
	public static void Update<T>(this List<T> list, T value, int count)
	{
		if (count < 0)
			count = 0;

		if (list.Count > count)
			list.RemoveRange(count, list.Count - count);

		while (list.Count < count)
			list.Add(value);
	}

	/// <summary>
	/// Sets every entry of the list to the value.
	/// </summary>
	public static void UpdateAll<T>(this List<T> list, T value)
	{
		for (int i = 0; i < list.Count; i++)
			list[i] = value;
	}

	/// <summary>
	/// Creates a new entry through the constructor with the fewest parameters, each given its
	/// default value; an abstract class or an interface gives null.
	/// </summary>
	private static T CreateEntry<T>()
	{
		Type type = typeof(T);
		if (type.IsValueType)
			return default(T);

		ConstructorInfo constructor = null;
		foreach (ConstructorInfo candidate in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (constructor == null || candidate.GetParameters().Length < constructor.GetParameters().Length)
				constructor = candidate;
		}
		if (type.IsAbstract || constructor == null)
			return default(T);

		ParameterInfo[] parameters = constructor.GetParameters();
		object[] arguments = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			Type parameterType = parameters[i].ParameterType;
			arguments[i] = parameters[i].HasDefaultValue ? parameters[i].DefaultValue : (parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null);
		}
		return (T)constructor.Invoke(arguments);
	}
}
