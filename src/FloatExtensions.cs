/// <summary>
/// Extension methods for decimal numbers.
/// </summary>
public static class FloatExtensions
{
	/// <summary>
	/// Gets if the value is exactly zero.
	/// </summary>
	public static bool IsNeutral(this float value)
	{
		return value == 0f;
	}

	/// <summary>
	/// Gets the value raised to the bound when it is below it, so that Mathf.Min(value, upper).Max(lower)
	/// keeps a value between two bounds.
	/// </summary>
	public static float Max(this float value, float minimum)
	{
		return value < minimum ? minimum : value;
	}
}
