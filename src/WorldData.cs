using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The data grid of one world layer: ground type, cliff level, ground transitions, farm cells and
/// the objects on each tile. WorldSystem fills it from a map image; heights are worked out from it.
/// </summary>
public class WorldData
{
	/// <summary>
	/// Ground of a tile. LAND_NONE is the default and means open water.
	/// </summary>
	public enum GroundType { LAND_NONE, SAND, GRASS, DIRT, FARM, STONE, FLOOR, FLOOR_VIP, FLOOR_TRANSITION, BLACK, BLACK_EXIT }

	/// <summary>
	/// Shape of the shore on a water tile: NONE for open water, SIDE when land lies next to it,
	/// CORNER when land only touches it diagonally.
	/// </summary>
	public enum EdgeType { NONE, SIDE, CORNER }

	/// <summary>
	/// Shape of a transition piece, from the number and placement of neighbours with the other
	/// ground type.
	/// </summary>
	public enum TransitionType { STRAIGHT, CORNER, INNER_CORNER, OPPOSITE, END, ISLAND }

	/// <summary>
	/// Side (or corner, clockwise from it) that the other ground type lies on; north is +y.
	/// </summary>
	public enum TransitionRotation { NORTH, EAST, SOUTH, WEST }

	private static readonly int[,] orthogonal = new int[4, 2] { { 0, 1 }, { 1, 0 }, { 0, -1 }, { -1, 0 } };
	private static readonly int[,] diagonal = new int[4, 2] { { 1, 1 }, { 1, -1 }, { -1, -1 }, { -1, 1 } };

	private int width = Constants.WORLD_SIZE_WIDTH;
	private int height = Constants.WORLD_SIZE_HEIGHT;

	private GroundType[,] groundLayer;
	private int[,] cliffLayer;
	private GroundTransition[,] groundTransitionLayer;
	private ObjectTileData[,] objectTileDataLayer;
	private FarmData[,] farmDataLayer;
	private float[,] heightLayer;

	private List<FarmData> farmData = new List<FarmData>();
	private List<GroundType> groundTypesContained = new List<GroundType>();
	private List<string> transitionsContained = new List<string>();

	public WorldData()
	{
		groundLayer = new GroundType[width, height];
		cliffLayer = new int[width, height];
		groundTransitionLayer = new GroundTransition[width, height];
		objectTileDataLayer = new ObjectTileData[width, height];
		farmDataLayer = new FarmData[width, height];
	}

	#region Properties
	public GroundType[,] GroundLayer { get { return groundLayer; } }

	/// <summary>
	/// Cliff level per tile: 0 ground level, 1 on top of a cliff, 2 a slope.
	/// </summary>
	public int[,] CliffLayer { get { return cliffLayer; } }

	public GroundTransition[,] GroundTransitionLayer { get { return groundTransitionLayer; } }
	public ObjectTileData[,] ObjectTileDataLayer { get { return objectTileDataLayer; } }
	public FarmData[,] FarmDataLayer { get { return farmDataLayer; } }

	/// <summary>
	/// Every farm cell of this world, in the order they were generated.
	/// </summary>
	public List<FarmData> FarmData { get { return farmData; } }
	#endregion

	#region Generation
	public void AddGroundTypeContained(GroundType groundType)
	{
		if (!groundTypesContained.Contains(groundType))
		{
			groundTypesContained.Add(groundType);
		}
		heightLayer = null;
	}

	public void AddTransitionContained(string transition)
	{
		if (!transitionsContained.Contains(transition))
		{
			transitionsContained.Add(transition);
		}
	}

	/// <summary>
	/// Works out the transition piece at (x, y) towards the given ground type, or null if no
	/// neighbour has that type.
	/// </summary>
	public GroundTransition GetGroundTransition(int x, int y, GroundType otherGroundType)
	{
		if (!IsValid(x, y))
		{
			return null;
		}

		bool[] sides = new bool[4];
		int sideCount = 0;
		for (int i = 0; i < 4; i++)
		{
			sides[i] = GroundAt(x + orthogonal[i, 0], y + orthogonal[i, 1]) == otherGroundType && IsValid(x + orthogonal[i, 0], y + orthogonal[i, 1]);
			if (sides[i]) sideCount++;
		}

		TransitionType type;
		int rotation = 0;

		switch (sideCount)
		{
			case 0:
				rotation = -1;
				for (int i = 0; i < 4 && rotation < 0; i++)
				{
					if (IsValid(x + diagonal[i, 0], y + diagonal[i, 1]) && GroundAt(x + diagonal[i, 0], y + diagonal[i, 1]) == otherGroundType)
					{
						rotation = i;
					}
				}
				if (rotation < 0)
				{
					return null;
				}
				type = TransitionType.INNER_CORNER;
				break;
			case 1:
				rotation = System.Array.IndexOf(sides, true);
				type = TransitionType.STRAIGHT;
				break;
			case 2:
				if (sides[0] == sides[2])
				{
					// North and south, or east and west.
					rotation = sides[0] ? 0 : 1;
					type = TransitionType.OPPOSITE;
				}
				else
				{
					// The corner is named after the first side clockwise, so north and east gives NORTH.
					for (int i = 0; i < 4; i++)
					{
						if (sides[i] && sides[(i + 1) % 4])
						{
							rotation = i;
						}
					}
					type = TransitionType.CORNER;
				}
				break;
			case 3:
				// Named after the only side that keeps this tile's own ground.
				rotation = System.Array.IndexOf(sides, false);
				type = TransitionType.END;
				break;
			default:
				type = TransitionType.ISLAND;
				break;
		}

		return new GroundTransition(type, (TransitionRotation)rotation, groundLayer[x, y], otherGroundType);
	}
	#endregion

	#region Queries
	public bool IsValid(int x, int y)
	{
		return x >= 0 && y >= 0 && x < width && y < height;
	}

	public bool IsWaterAt(int x, int y)
	{
		return IsValid(x, y) && groundLayer[x, y] == GroundType.LAND_NONE;
	}

	/// <summary>
	/// True for walkable ground: not water and not black (the void around interiors and under cliffs).
	/// </summary>
	public bool IsGroundAt(int x, int y)
	{
		if (!IsValid(x, y))
		{
			return false;
		}

		GroundType groundType = groundLayer[x, y];
		return groundType != GroundType.LAND_NONE && groundType != GroundType.BLACK && groundType != GroundType.BLACK_EXIT;
	}

	public bool IsFarmGroundAt(int x, int y)
	{
		return IsValid(x, y) && groundLayer[x, y] == GroundType.FARM;
	}

	public bool IsCliffAt(int x, int y)
	{
		return IsValid(x, y) && cliffLayer[x, y] != 0;
	}

	/// <summary>
	/// Soft ground that a shovel can dig: no stone, no floor, no slope, and no stone transition.
	/// </summary>
	public bool IsShovableAt(int x, int y)
	{
		if (!IsGroundAt(x, y) || cliffLayer[x, y] == 2)
		{
			return false;
		}

		switch (groundLayer[x, y])
		{
			case GroundType.STONE:
			case GroundType.FLOOR:
			case GroundType.FLOOR_VIP:
			case GroundType.FLOOR_TRANSITION:
				return false;
		}

		return groundTransitionLayer[x, y] == null || groundTransitionLayer[x, y].IsShovable;
	}

	/// <summary>
	/// Ground that lies directly next to water.
	/// </summary>
	public bool IsShoreAt(int x, int y)
	{
		return IsGroundAt(x, y) && cliffLayer[x, y] == 0 && BordersWater(x, y, false);
	}

	public bool BordersWater(int x, int y, bool includeDiagonals)
	{
		return Borders(x, y, includeDiagonals, (nx, ny) => groundLayer[nx, ny] == GroundType.LAND_NONE);
	}

	public bool BordersBlack(int x, int y, bool includeDiagonals)
	{
		return Borders(x, y, includeDiagonals, (nx, ny) => groundLayer[nx, ny] == GroundType.BLACK || groundLayer[nx, ny] == GroundType.BLACK_EXIT);
	}

	/// <summary>
	/// True when a neighbour lies on another cliff level that is not ground level, so for a tile at
	/// ground level any cliff or slope beside it counts.
	/// </summary>
	public bool BordersCliff(int x, int y, bool includeDiagonals)
	{
		int level = IsValid(x, y) ? cliffLayer[x, y] : 0;
		return Borders(x, y, includeDiagonals, (nx, ny) => cliffLayer[nx, ny] != 0 && cliffLayer[nx, ny] != level);
	}

	public bool BordersNonCliff(int x, int y, bool includeDiagonals)
	{
		return Borders(x, y, includeDiagonals, (nx, ny) => cliffLayer[nx, ny] == 0);
	}

	/// <summary>
	/// True when the tile or one of its neighbours carries a bridge structure.
	/// </summary>
	public bool BordersBridge(int x, int y, bool includeDiagonals = true)
	{
		return IsBridgeAt(x, y) || Borders(x, y, includeDiagonals, IsBridgeAt);
	}

	/// <summary>
	/// True when an NPC of this world stands on the tile, or, with includeNeighbours, next to it.
	/// </summary>
	public bool ContainsNPC(int x, int y, bool includeNeighbours)
	{
		foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
		{
			if (npc == null || npc.World3D == null || npc.World3D.WorldData != this)
			{
				continue;
			}

			int dx = Mathf.Abs(npc.DataPositionX - x);
			int dy = Mathf.Abs(npc.DataPositionZ - y);
			if ((dx == 0 && dy == 0) || (includeNeighbours && dx <= 1 && dy <= 1))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Shore shape of a water tile; land tiles and open water give NONE.
	/// </summary>
	public EdgeType GetEdgeType(int x, int y)
	{
		if (!IsWaterAt(x, y))
		{
			return EdgeType.NONE;
		}

		if (Borders(x, y, false, (nx, ny) => groundLayer[nx, ny] != GroundType.LAND_NONE))
		{
			return EdgeType.SIDE;
		}

		if (Borders(x, y, true, (nx, ny) => groundLayer[nx, ny] != GroundType.LAND_NONE))
		{
			return EdgeType.CORNER;
		}

		return EdgeType.NONE;
	}

	/// <summary>
	/// Ground height of a tile: sea level on water, shore and beach levels on sand near the water,
	/// ground level inland, cliff level on cliffs and halfway up on slopes.
	/// </summary>
	public float GetHeight(int x, int y)
	{
		if (!IsValid(x, y))
		{
			return Constants.WORLD_SEA_LEVEL;
		}

		if (heightLayer == null)
		{
			heightLayer = new float[width, height];
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					heightLayer[i, j] = CalculateHeight(i, j);
				}
			}
		}

		return heightLayer[x, y];
	}

	private float CalculateHeight(int x, int y)
	{
		if (cliffLayer[x, y] == 1)
		{
			return Constants.WORLD_CLIFF_LEVEL;
		}

		if (cliffLayer[x, y] == 2)
		{
			return (Constants.WORLD_GROUND_LEVEL + Constants.WORLD_CLIFF_LEVEL) * 0.5f;
		}

		if (groundLayer[x, y] == GroundType.LAND_NONE)
		{
			return Constants.WORLD_SEA_LEVEL;
		}

		if (groundLayer[x, y] == GroundType.SAND)
		{
			int distance = DistanceToWater(x, y, Constants.WORLD_BEACH_LENGTH + Constants.WORLD_GROUND_LENGTH + 1);
			if (distance == 1)
			{
				return Constants.WORLD_SHORE_LEVEL;
			}
			if (distance <= Constants.WORLD_BEACH_LENGTH + 1)
			{
				return Constants.WORLD_BEACH_LEVEL;
			}
			if (distance <= Constants.WORLD_BEACH_LENGTH + Constants.WORLD_GROUND_LENGTH + 1)
			{
				return (Constants.WORLD_BEACH_LEVEL + Constants.WORLD_GROUND_LEVEL) * 0.5f;
			}
		}

		return Constants.WORLD_GROUND_LEVEL;
	}

	/// <summary>
	/// Ring distance to the nearest water tile, or int.MaxValue when none lies within maxDistance.
	/// </summary>
	private int DistanceToWater(int x, int y, int maxDistance)
	{
		for (int d = 1; d <= maxDistance; d++)
		{
			for (int i = -d; i <= d; i++)
			{
				for (int j = -d; j <= d; j++)
				{
					if ((i == -d || i == d || j == -d || j == d) && IsWaterAt(x + i, y + j))
					{
						return d;
					}
				}
			}
		}

		return int.MaxValue;
	}

	/// <summary>
	/// The nearest water tile within range, as a position at sea level, or Vector3.zero if none.
	/// </summary>
	public Vector3 getNearWaterTile(int x, int y, int range = 1)
	{
		return FindNear(x, y, range, IsWaterAt);
	}

	/// <summary>
	/// The nearest open-water tile within range (water with no shore next to it, where fish swim),
	/// or Vector3.zero if none.
	/// </summary>
	public Vector3 GetNearFishingTile(int x, int y, int range)
	{
		return FindNear(x, y, range, (nx, ny) => IsWaterAt(nx, ny) && GetEdgeType(nx, ny) == EdgeType.NONE);
	}

	private Vector3 FindNear(int x, int y, int range, System.Func<int, int, bool> match)
	{
		Vector3 result = Vector3.zero;
		int best = int.MaxValue;

		for (int i = -range; i <= range; i++)
		{
			for (int j = -range; j <= range; j++)
			{
				int distance = i * i + j * j;
				if (distance < best && match(x + i, y + j))
				{
					best = distance;
					result = new Vector3(x + i, Constants.WORLD_SEA_LEVEL, y + j);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// The tiles out of the given list that have the ground type. Without allowTransitions, tiles
	/// that carry a transition piece are left out.
	/// </summary>
	public List<Vector2> FindTilesOfGroundType(Vector2[] tiles, GroundType groundType, bool allowTransitions)
	{
		List<Vector2> result = new List<Vector2>();

		foreach (Vector2 tile in tiles)
		{
			int x = (int)tile.x;
			int y = (int)tile.y;
			if (IsValid(x, y) && groundLayer[x, y] == groundType && (allowTransitions || groundTransitionLayer[x, y] == null))
			{
				result.Add(tile);
			}
		}

		return result;
	}

	/// <summary>
	/// The tile data under a world position of the given layer, or null off the grid or on an
	/// empty tile.
	/// </summary>
	public ObjectTileData GetObjectTileDataLayer(Vector3 position, int layer)
	{
		int x = GridData.SanitizeX(position.x, layer);
		int y = GridData.SanitizeZ(position.z, layer);

		return IsValid(x, y) ? objectTileDataLayer[x, y] : null;
	}

	/// <summary>
	/// Records the object as occupying the tile under a world position of the given layer and
	/// returns the new tile data, or null off the grid.
	/// </summary>
	public ObjectTileData CreateObjectTileDataLayer(Vector3 position, int layer, GameObject gridObject)
	{
		int x = GridData.SanitizeX(position.x, layer);
		int y = GridData.SanitizeZ(position.z, layer);

		if (!IsValid(x, y))
		{
			return null;
		}

		objectTileDataLayer[x, y] = new ObjectTileData(gridObject);
		return objectTileDataLayer[x, y];
	}
	#endregion

	#region Helpers
	private GroundType GroundAt(int x, int y)
	{
		return IsValid(x, y) ? groundLayer[x, y] : GroundType.LAND_NONE;
	}

	private bool IsBridgeAt(int x, int y)
	{
		if (!IsValid(x, y) || objectTileDataLayer[x, y] == null || objectTileDataLayer[x, y].EntityObject == null)
		{
			return false;
		}

		Structure structure = objectTileDataLayer[x, y].EntityObject.Structure;
		return structure != null && structure.Data.Type == StructureData.Types.Bridge;
	}

	private bool Borders(int x, int y, bool includeDiagonals, System.Func<int, int, bool> match)
	{
		for (int i = 0; i < 4; i++)
		{
			if (IsValid(x + orthogonal[i, 0], y + orthogonal[i, 1]) && match(x + orthogonal[i, 0], y + orthogonal[i, 1]))
			{
				return true;
			}

			if (includeDiagonals && IsValid(x + diagonal[i, 0], y + diagonal[i, 1]) && match(x + diagonal[i, 0], y + diagonal[i, 1]))
			{
				return true;
			}
		}

		return false;
	}
	#endregion
}
