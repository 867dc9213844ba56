/// <summary>
/// Extension methods for engine objects such as loaded assets.
/// </summary>
public static class UnityObjectExtensions
{
	/// <summary>
	/// Gets if the object is missing: null, never assigned, or destroyed.
	/// </summary>
	public static bool IsNullOrEmpty(this UnityEngine.Object target)
	{
		return target == null;
	}
}
