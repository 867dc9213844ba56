using UnityEngine;

/// <summary>
/// Extension methods for vectors.
/// </summary>
public static class VectorExtensions
{
	/// <summary>
	/// Gets if two points lie closer than the range on the ground, compared on the squared distance
	/// with the target at the position's height, as Character does when it walks to a grid point.
	/// </summary>
	public static bool WithinSquareRange(this Vector3 position, Vector3 target, float range)
	{
		target.y = position.y;
		return (target - position).sqrMagnitude < range * range;
	}

	/// <summary>
	/// Gets if the point's x and y lie within the bounds, edges included; z is not checked.
	/// </summary>
	public static bool WithinBounds(this Vector3 position, float minX, float maxX, float minY, float maxY)
	{
		return position.x >= minX && position.x <= maxX && position.y >= minY && position.y <= maxY;
	}
}
