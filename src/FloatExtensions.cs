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
	/// Gets the value lowered to the maximum when it is above it, as IntExtensions.Max does.
	/// </summary>
	public static float Max(this float value, float maximum)
	{
		return value > maximum ? maximum : value;
	}
}
