// Replaces the A* Pathfinding Project's Seeker component with its Path, OnPathDelegate and StartEndModifier.
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

/// <summary>
/// Requests paths for its object. A request is searched at once on the graphs of <see cref="AstarPath.active"/>;
/// its callback runs in the seeker's next Update (later in the same frame or in the next one, as A* hands paths back
/// asynchronously). A new request replaces one whose callback has not run yet.
/// </summary>
public class Seeker : MonoBehaviour
{
	/// <summary>
	/// How the first and last points of each path are placed.
	/// </summary>
	public StartEndModifier startEndModifier = new StartEndModifier();
	/// <summary>
	/// Bit mask of the node tags a path may cross; every node carries tag 0.
	/// </summary>
	public int traversableTags = -1;

	private Path pendingPath;
	private OnPathDelegate pendingCallback;

	/// <summary>
	/// True when no path request is waiting for its callback.
	/// </summary>
	public bool IsDone()
	{
		return this.pendingPath == null;
	}

	/// <summary>
	/// Searches a path from start to end; the callback gets it in the next Update.
	/// </summary>
	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		Path path = new Path();
		this.Search(path, start, end);
		if (!path.error)
			this.startEndModifier.Apply(path, start, end);

		this.pendingPath = path;
		this.pendingCallback = callback;
		return path;
	}

	private void Search(Path path, Vector3 start, Vector3 end)
	{
		if (AstarPath.active == null || (this.traversableTags & 1) == 0)
		{
			path.error = true;
			return;
		}

		// The start snaps to the nearest walkable node of any graph; the end to the nearest node that the start
		// can reach, so a blocked target gives a path to the closest reachable node.
		GridGraph graph = null;
		int startNode = -1;
		float nearest = float.PositiveInfinity;
		foreach (GridGraph candidate in AstarPath.active.astarData.graphs)
		{
			float distance;
			int node = candidate.GetNearest(start, 0, out distance);
			if (node >= 0 && distance < nearest)
			{
				nearest = distance;
				graph = candidate;
				startNode = node;
			}
		}

		if (graph == null)
		{
			path.error = true;
			return;
		}

		float unused;
		int endNode = graph.GetNearest(end, graph.Area(startNode), out unused);
		List<Vector3> nodes = graph.Search(startNode, endNode);
		if (nodes == null)
		{
			path.error = true;
			return;
		}

		path.vectorPath = nodes;
		path.graph = graph;
		path.startNode = startNode;
		path.endNode = endNode;
	}

	private void Update()
	{
		if (this.pendingPath == null)
			return;

		Path path = this.pendingPath;
		OnPathDelegate callback = this.pendingCallback;
		this.pendingPath = null;
		this.pendingCallback = null;
		if (callback != null)
			callback(path);
	}
}

namespace Pathfinding
{
	/// <summary>
	/// Receives a finished path.
	/// </summary>
	public delegate void OnPathDelegate(Path p);

	/// <summary>
	/// A path result: its points, or <see cref="error"/> when there is no path.
	/// </summary>
	public class Path
	{
		/// <summary>
		/// The points of the path, start first; empty on error.
		/// </summary>
		public List<Vector3> vectorPath = new List<Vector3>();
		/// <summary>
		/// True when no path was found: no scanned graph, no walkable node near the start, or tag 0 not traversable.
		/// </summary>
		public bool error;

		internal GridGraph graph;
		internal int startNode;
		internal int endNode;
	}

	/// <summary>
	/// Places the first and last points of a path: at the node centre, at the requested point, or at the point of
	/// the node's square nearest the requested point.
	/// </summary>
	public class StartEndModifier
	{
		/// <summary>
		/// Where a path's end point goes.
		/// </summary>
		public enum Exactness
		{
			SnapToNode,
			Original,
			ClosestOnNode
		}

		/// <summary>
		/// Placement of the first point.
		/// </summary>
		public Exactness exactStartPoint = Exactness.ClosestOnNode;
		/// <summary>
		/// Placement of the last point.
		/// </summary>
		public Exactness exactEndPoint = Exactness.ClosestOnNode;

		internal void Apply(Path path, Vector3 start, Vector3 end)
		{
			List<Vector3> points = path.vectorPath;
			if (points.Count < 2)
				points.Add(points[0]);
			points[0] = this.Place(this.exactStartPoint, path, path.startNode, start);
			points[points.Count - 1] = this.Place(this.exactEndPoint, path, path.endNode, end);
		}

		private Vector3 Place(Exactness exactness, Path path, int node, Vector3 point)
		{
			switch (exactness)
			{
			case Exactness.Original:
				return point;
			case Exactness.ClosestOnNode:
				return path.graph.ClosestOnNode(node, point);
			default:
				return path.graph.NodePosition(node);
			}
		}
	}
}
