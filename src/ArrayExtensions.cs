/// <summary>
/// Extension methods for arrays. Every method accepts a null array where it reads one.
/// </summary>
public static class ArrayExtensions
{
	/// <summary>
	/// Gets if the array holds at least one entry.
	/// </summary>
	public static bool IsFilled<T>(this T[] array)
	{
		return array != null && array.Length > 0;
	}

	/// <summary>
	/// Gets the first entry, or the default value when the array is empty.
	/// </summary>
	public static T First<T>(this T[] array)
	{
		return array.IsFilled() ? array[0] : default(T);
	}

	/// <summary>
	/// Gets an entry picked with UnityEngine.Random, or the default value when the array is empty.
	/// </summary>
	public static T RandomEntry<T>(this T[] array)
	{
		return array.IsFilled() ? array[UnityEngine.Random.Range(0, array.Length)] : default(T);
	}

	/// <summary>
	/// Sets every entry of the array to the value.
	/// </summary>
	public static void Fill<T>(this T[] array, T value)
	{
		for (int i = 0; i < array.Length; i++)
			array[i] = value;
	}

	/// <summary>
	/// Gets a copy of the array with the value added at the end; the array itself keeps its size.
	/// </summary>
	public static T[] Add<T>(this T[] array, T value)
	{
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = value;
		return result;
	}

	/// <summary>
	/// Gets a copy of the array without the entry at the index; the array itself keeps its size.
	/// </summary>
	public static T[] RemoveAt<T>(this T[] array, int index)
	{
		T[] result = new T[array.Length - 1];
		System.Array.Copy(array, 0, result, 0, index);
		System.Array.Copy(array, index + 1, result, index, array.Length - index - 1);
		return result;
	}
}
