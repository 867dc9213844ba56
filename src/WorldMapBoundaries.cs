/// <summary>
/// Clamps the world-map camera inside a per-world rectangle on x and z. The x range is shifted by
/// the world's enum index times WORLD_OFFSET_VECTOR.x, while z is not shifted. Each axis that hits
/// a limit also puts the pan target's coordinate back to its previous value, so dragging stops at
/// the edge.
/// </summary>
[System.Serializable]
public class WorldMapBoundaries
{
	[UnityEngine.SerializeField]
	private World3D.Worlds world;

	[UnityEngine.SerializeField]
	private UnityEngine.Vector2 horizontalBounds = new UnityEngine.Vector2(10f, 70f);

	[UnityEngine.SerializeField]
	private UnityEngine.Vector2 verticalBounds = new UnityEngine.Vector2(0f, 50f);

	public World3D.Worlds World
	{
		get
		{
			return world;
		}
	}

	public void UpdatePositions(ref UnityEngine.Vector3 targetPosition, ref UnityEngine.Vector3 cameraPosition, UnityEngine.Vector3 previousPosition, World3D.Worlds targetWorld)
	{
		// With an offset of d, world index 2 turns the x range (10, 70) into (10+2d, 70+2d).
		float minX = horizontalBounds.x + Constants.WORLD_OFFSET_VECTOR.x * (int)targetWorld;
		float maxX = horizontalBounds.y + Constants.WORLD_OFFSET_VECTOR.x * (int)targetWorld;
		float minZ = verticalBounds.x;
		float maxZ = verticalBounds.y;
		if (cameraPosition.x < minX)
		{
			cameraPosition.x = minX;
			targetPosition.x = previousPosition.x;
		}
		if (cameraPosition.x > maxX)
		{
			cameraPosition.x = maxX;
			targetPosition.x = previousPosition.x;
		}
		if (cameraPosition.z < minZ)
		{
			cameraPosition.z = minZ;
			targetPosition.z = previousPosition.z;
		}
		if (cameraPosition.z > maxZ)
		{
			cameraPosition.z = maxZ;
			targetPosition.z = previousPosition.z;
		}
	}
}
