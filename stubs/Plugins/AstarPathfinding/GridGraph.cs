// Replaces the A* Pathfinding Project's GridGraph (with GraphCollision and its enums): a grid of nodes whose
// walkability comes from obstacle colliders and graph updates, searched with A*.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// How many neighbours a grid node connects to.
	/// </summary>
	public enum NumNeighbours
	{
		Four,
		Eight
	}

	/// <summary>
	/// The shape tested against obstacles at each node.
	/// </summary>
	public enum ColliderType
	{
		Sphere,
		Capsule,
		Ray
	}

	/// <summary>
	/// Obstacle and ground testing of a grid graph. The engine's physics answers no shape queries, so an obstacle
	/// is an enabled collider on an active object in <see cref="mask"/> whose bounds the node's test shape
	/// touches. With <see cref="heightCheck"/> a node sits on top of the highest collider in <see cref="heightMask"/>
	/// below a point high above it (where a downward ray meets its bounds), and a node with no ground below it is
	/// unwalkable, as in A*.
	/// </summary>
	public class GraphCollision
	{
		/// <summary>
		/// The test shape.
		/// </summary>
		public ColliderType type = ColliderType.Capsule;
		/// <summary>
		/// Whether obstacles make nodes unwalkable.
		/// </summary>
		public bool collisionCheck = true;
		/// <summary>
		/// Height of the test shape above the node.
		/// </summary>
		public float height = 2f;
		/// <summary>
		/// Where the test shape starts above the node.
		/// </summary>
		public float collisionOffset;
		/// <summary>
		/// Layers of the obstacles.
		/// </summary>
		public LayerMask mask;
		/// <summary>
		/// Whether nodes take the height of the ground below them.
		/// </summary>
		public bool heightCheck = true;
		/// <summary>
		/// Layers of the ground.
		/// </summary>
		public LayerMask heightMask;

		private const float fromHeight = 100f;

		/// <summary>
		/// Puts the position on the highest ground collider below a point high above it; false when the height
		/// check finds no ground there.
		/// </summary>
		internal bool FindGround(ref Vector3 position, List<Bounds> ground)
		{
			if (!this.heightCheck)
				return true;

			float top = position.y + fromHeight;
			bool found = false;
			float height = 0f;
			foreach (Bounds bounds in ground)
			{
				Vector3 min = bounds.min, max = bounds.max;
				if (position.x < min.x || position.x > max.x || position.z < min.z || position.z > max.z || min.y > top)
					continue;
				float hit = Mathf.Min(max.y, top);
				if (!found || hit > height)
				{
					height = hit;
					found = true;
				}
			}
			if (found)
				position.y = height;
			return found;
		}

		internal bool Blocked(Vector3 position, float radius, List<Bounds> obstacles)
		{
			if (!this.collisionCheck)
				return false;

			if (this.type == ColliderType.Ray)
				radius = 0f;
			float bottom = position.y + this.collisionOffset;
			float top = bottom + this.height;
			foreach (Bounds bounds in obstacles)
			{
				Vector3 min = bounds.min, max = bounds.max;
				if (position.x >= min.x - radius && position.x <= max.x + radius
					&& position.z >= min.z - radius && position.z <= max.z + radius
					&& bottom <= max.y && top >= min.y)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The bounds of the enabled colliders on active objects in the layers.
		/// </summary>
		internal static List<Bounds> FindColliders(LayerMask layers)
		{
			List<Bounds> found = new List<Bounds>();
			foreach (UnityEngine.Object candidate in UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider collider = (Collider)candidate;
				if (collider.enabled && collider.gameObject.activeInHierarchy && ((1 << collider.gameObject.layer) & layers.value) != 0)
					found.Add(collider.bounds);
			}
			return found;
		}
	}

	/// <summary>
	/// Maps node space (x across the width, z across the depth, one unit per node) to world space.
	/// </summary>
	public struct GridMatrix
	{
		private readonly Vector3 center;
		private readonly Quaternion rotation;
		private readonly float nodeSize;
		private readonly float halfWidth;
		private readonly float halfDepth;

		internal GridMatrix(Vector3 center, Vector3 rotation, float nodeSize, int width, int depth)
		{
			this.center = center;
			this.rotation = Quaternion.Euler(rotation);
			this.nodeSize = nodeSize;
			this.halfWidth = width * 0.5f;
			this.halfDepth = depth * 0.5f;
		}

		/// <summary>
		/// The world position of a point in node space.
		/// </summary>
		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			Vector3 local = new Vector3((point.x - this.halfWidth) * this.nodeSize, point.y, (point.z - this.halfDepth) * this.nodeSize);
			return this.center + this.rotation * local;
		}

		internal Vector3 InverseMultiplyPoint3x4(Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(this.rotation) * (point - this.center);
			return new Vector3(local.x / this.nodeSize + this.halfWidth, local.y, local.z / this.nodeSize + this.halfDepth);
		}
	}

	/// <summary>
	/// A rectangular grid of nodes, <see cref="width"/> by <see cref="depth"/>, <see cref="nodeSize"/> apart, centred on
	/// <see cref="center"/> and turned by <see cref="rotation"/>. <see cref="maxSlope"/> and <see cref="erodeIterations"/>
	/// are kept as set: without ground normals there is no slope to limit, and the game erodes nothing.
	/// </summary>
	public class GridGraph
	{
		/// <summary>
		/// The graph's name.
		/// </summary>
		public string name;
		/// <summary>
		/// Nodes across x.
		/// </summary>
		public int width;
		/// <summary>
		/// Nodes across z.
		/// </summary>
		public int depth;
		/// <summary>
		/// Distance between neighbouring nodes.
		/// </summary>
		public float nodeSize = 1f;
		/// <summary>
		/// World centre of the grid.
		/// </summary>
		public Vector3 center;
		/// <summary>
		/// Euler rotation of the grid.
		/// </summary>
		public Vector3 rotation;
		/// <summary>
		/// With eight neighbours, whether a diagonal step may pass one blocked side.
		/// </summary>
		public bool cutCorners = true;
		/// <summary>
		/// Connections per node.
		/// </summary>
		public NumNeighbours neighbours = NumNeighbours.Eight;
		/// <summary>
		/// Largest height difference between connected nodes (0: no limit).
		/// </summary>
		public float maxClimb = 0.4f;
		/// <summary>
		/// Steepest walkable slope in degrees.
		/// </summary>
		public float maxSlope = 90f;
		/// <summary>
		/// Rings of nodes to erode around obstacles.
		/// </summary>
		public int erodeIterations;
		/// <summary>
		/// Obstacle and ground testing.
		/// </summary>
		public GraphCollision collision = new GraphCollision();
		/// <summary>
		/// Node space to world space, made by <see cref="GenerateMatrix"/>.
		/// </summary>
		public GridMatrix matrix;

		private Vector3[] positions = new Vector3[0];
		private bool[] walkable = new bool[0];
		private int[] areas = new int[0];

		/// <summary>
		/// Fits the graph to its width, depth and node size.
		/// </summary>
		public void UpdateSizeFromWidthDepth()
		{
			this.GenerateMatrix();
		}

		/// <summary>
		/// Rebuilds <see cref="matrix"/> from the centre, rotation, node size, width and depth.
		/// </summary>
		public void GenerateMatrix()
		{
			this.matrix = new GridMatrix(this.center, this.rotation, this.nodeSize, this.width, this.depth);
		}

		/// <summary>
		/// Creates the nodes and tests each for ground and obstacles.
		/// </summary>
		public void ScanInternal()
		{
			this.GenerateMatrix();
			int count = Math.Max(0, this.width) * Math.Max(0, this.depth);
			this.positions = new Vector3[count];
			this.walkable = new bool[count];

			List<Bounds> obstacles = GraphCollision.FindColliders(this.collision.mask);
			List<Bounds> ground = GraphCollision.FindColliders(this.collision.heightMask);
			for (int z = 0; z < this.depth; z++)
				for (int x = 0; x < this.width; x++)
					this.TestNode(z * this.width + x, x, z, obstacles, ground);
			this.FloodFillAreas();
		}

		/// <summary>
		/// Re-tests the nodes inside the object's bounds (when it updates physics), then applies its walkability.
		/// </summary>
		public void UpdateArea(GraphUpdateObject o)
		{
			if (this.walkable.Length == 0)
				return;

			List<Bounds> obstacles = o.updatePhysics ? GraphCollision.FindColliders(this.collision.mask) : null;
			List<Bounds> ground = o.updatePhysics ? GraphCollision.FindColliders(this.collision.heightMask) : null;
			Vector3 min = o.bounds.min, max = o.bounds.max;
			float margin = this.nodeSize * 0.5f;
			for (int z = 0; z < this.depth; z++)
				for (int x = 0; x < this.width; x++)
				{
					int index = z * this.width + x;
					Vector3 position = this.positions[index];
					if (position.x < min.x - margin || position.x > max.x + margin || position.z < min.z - margin || position.z > max.z + margin)
						continue;

					if (o.updatePhysics)
						this.TestNode(index, x, z, obstacles, ground);
					if (o.modifyWalkability)
						this.walkable[index] = o.setWalkability;
				}
			this.FloodFillAreas();
		}

		private void TestNode(int index, int x, int z, List<Bounds> obstacles, List<Bounds> ground)
		{
			Vector3 position = this.matrix.MultiplyPoint3x4(new Vector3(x + 0.5f, 0f, z + 0.5f));
			bool grounded = this.collision.FindGround(ref position, ground);
			this.positions[index] = position;
			this.walkable[index] = grounded && !this.collision.Blocked(position, this.nodeSize * 0.5f, obstacles);
		}

		internal Vector3 NodePosition(int index)
		{
			return this.positions[index];
		}

		/// <summary>
		/// The walkable node nearest to the position, in the given connected area when it is not 0; -1 when there
		/// is none. Rings of nodes around the position are searched outwards until no nearer node can follow.
		/// </summary>
		internal int GetNearest(Vector3 position, int area, out float sqrDistance)
		{
			int best = -1;
			sqrDistance = float.PositiveInfinity;
			if (this.walkable.Length == 0)
				return best;

			Vector3 local = this.matrix.InverseMultiplyPoint3x4(position);
			int centerX = Mathf.Clamp(Mathf.FloorToInt(local.x), 0, this.width - 1);
			int centerZ = Mathf.Clamp(Mathf.FloorToInt(local.z), 0, this.depth - 1);
			float outside = Mathf.Max(Mathf.Max(-local.x, local.x - this.width), Mathf.Max(-local.z, local.z - this.depth));
			int rings = Math.Max(this.width, this.depth);
			for (int ring = 0; ring < rings; ring++)
			{
				float closest = Mathf.Max(ring - 1, outside) * this.nodeSize;
				if (best >= 0 && closest > 0f && closest * closest > sqrDistance)
					break;

				for (int z = centerZ - ring; z <= centerZ + ring; z++)
				{
					if (z < 0 || z >= this.depth)
						continue;
					int step = z == centerZ - ring || z == centerZ + ring ? 1 : 2 * ring;
					for (int x = centerX - ring; x <= centerX + ring; x += Math.Max(step, 1))
					{
						if (x < 0 || x >= this.width)
							continue;
						int index = z * this.width + x;
						if (!this.walkable[index] || area != 0 && this.areas[index] != area)
							continue;
						float distance = (this.positions[index] - position).sqrMagnitude;
						if (distance < sqrDistance)
						{
							sqrDistance = distance;
							best = index;
						}
					}
				}
			}
			return best;
		}

		/// <summary>
		/// The connected area of a node (0 for an unwalkable one).
		/// </summary>
		internal int Area(int index)
		{
			return this.areas[index];
		}

		/// <summary>
		/// The node's square, clamped around a point, at the node's height.
		/// </summary>
		internal Vector3 ClosestOnNode(int index, Vector3 point)
		{
			Vector3 local = this.matrix.InverseMultiplyPoint3x4(point);
			int x = index % this.width, z = index / this.width;
			local.x = Mathf.Clamp(local.x, x, x + 1f);
			local.z = Mathf.Clamp(local.z, z, z + 1f);
			local.y = 0f;
			Vector3 world = this.matrix.MultiplyPoint3x4(local);
			world.y = this.positions[index].y;
			return world;
		}

		/// <summary>
		/// Numbers the connected areas of walkable nodes from 1.
		/// </summary>
		private void FloodFillAreas()
		{
			this.areas = new int[this.walkable.Length];
			Queue<int> open = new Queue<int>();
			List<int> next = new List<int>(8);
			int area = 0;
			for (int start = 0; start < this.walkable.Length; start++)
			{
				if (!this.walkable[start] || this.areas[start] != 0)
					continue;

				this.areas[start] = ++area;
				open.Enqueue(start);
				while (open.Count > 0)
				{
					this.Neighbours(open.Dequeue(), next);
					foreach (int neighbour in next)
						if (this.areas[neighbour] == 0)
						{
							this.areas[neighbour] = area;
							open.Enqueue(neighbour);
						}
				}
			}
		}

		/// <summary>
		/// A* from the start node to the end node, costs and heuristic in world distance; the node positions of
		/// the path, or null when the end is not reachable.
		/// </summary>
		internal List<Vector3> Search(int start, int end)
		{
			int count = this.walkable.Length;
			float[] cost = new float[count];
			int[] parent = new int[count];
			bool[] closed = new bool[count];
			for (int i = 0; i < count; i++)
			{
				cost[i] = float.PositiveInfinity;
				parent[i] = -1;
			}

			Vector3 goal = this.positions[end];
			PriorityQueue<int, (float, float)> open = new PriorityQueue<int, (float, float)>();
			cost[start] = 0f;
			open.Enqueue(start, (Vector3.Distance(this.positions[start], goal), 0f));
			List<int> next = new List<int>(8);
			while (open.Count > 0)
			{
				int current = open.Dequeue();
				if (closed[current])
					continue;
				if (current == end)
				{
					List<Vector3> path = new List<Vector3>();
					for (int node = end; node != -1; node = parent[node])
						path.Add(this.positions[node]);
					path.Reverse();
					return path;
				}

				closed[current] = true;
				this.Neighbours(current, next);
				foreach (int neighbour in next)
				{
					float newCost = cost[current] + Vector3.Distance(this.positions[current], this.positions[neighbour]);
					if (closed[neighbour] || newCost >= cost[neighbour])
						continue;
					cost[neighbour] = newCost;
					parent[neighbour] = current;
					// Equal estimates go to the node nearer the goal first.
					float remaining = Vector3.Distance(this.positions[neighbour], goal);
					open.Enqueue(neighbour, (newCost + remaining, remaining));
				}
			}
			return null;
		}

		private static readonly int[] offsetX = { 0, 1, 0, -1, 1, 1, -1, -1 };
		private static readonly int[] offsetZ = { -1, 0, 1, 0, -1, 1, 1, -1 };

		private void Neighbours(int index, List<int> result)
		{
			result.Clear();
			int x = index % this.width, z = index / this.width;
			Span<bool> straight = stackalloc bool[4];
			for (int i = 0; i < 4; i++)
			{
				int other = this.Connected(index, x + offsetX[i], z + offsetZ[i]);
				if (other < 0)
					continue;
				straight[i] = true;
				result.Add(other);
			}

			if (this.neighbours != NumNeighbours.Eight)
				return;

			for (int i = 4; i < 8; i++)
			{
				bool sideA = straight[i - 4], sideB = straight[(i - 3) % 4];
				if (this.cutCorners ? !(sideA || sideB) : !(sideA && sideB))
					continue;
				int other = this.Connected(index, x + offsetX[i], z + offsetZ[i]);
				if (other >= 0)
					result.Add(other);
			}
		}

		private int Connected(int index, int x, int z)
		{
			if (x < 0 || z < 0 || x >= this.width || z >= this.depth)
				return -1;
			int other = z * this.width + x;
			if (!this.walkable[index] || !this.walkable[other])
				return -1;
			if (this.maxClimb > 0f && Mathf.Abs(this.positions[index].y - this.positions[other].y) > this.maxClimb)
				return -1;
			return other;
		}
	}
}
