using UnityEngine;

/// <summary>
/// Conversions between ground positions (x and z of a Vector3) and flat positions (a Vector2).
/// </summary>
public static class MathUtility
{
	/// <summary>
	/// Gets the position with its height replaced.
	/// </summary>
	public static Vector3 MapVec3Y(Vector3 position, float y)
	{
		return new Vector3(position.x, y, position.z);
	}

	/// <summary>
	/// Gets the ground position as a flat one: x stays x, z becomes y.
	/// </summary>
	public static Vector2 MapVec3ToVec2(Vector3 position)
	{
		return new Vector2(position.x, position.z);
	}

	/// <summary>
	/// Gets the flat position as a ground position at the height: x stays x, y becomes z.
	/// </summary>
	public static Vector3 MapVec2ToVec3(Vector2 position, float y)
	{
		return new Vector3(position.x, y, position.y);
	}

	/// <summary>
	/// Gets a position picked with UnityEngine.Random inside the circle.
	/// </summary>
	public static Vector2 GetRandomPositionInCircle(Vector2 center, float radius)
	{
		return center + Random.insideUnitCircle * radius;
	}
}
