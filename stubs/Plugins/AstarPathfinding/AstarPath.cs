// Replaces the A* Pathfinding Project's AstarPath component and its AstarData graph list.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// The scene's pathfinding host: holds the graphs that every <see cref="Seeker"/> searches.
/// </summary>
public class AstarPath : MonoBehaviour
{
	/// <summary>
	/// The AstarPath of the scene, set when it wakes.
	/// </summary>
	public static AstarPath active;

	/// <summary>
	/// The graphs of this host.
	/// </summary>
	public AstarData astarData = new AstarData();

	private void Awake()
	{
		active = this;
	}

	private void OnDestroy()
	{
		if (active == this)
			active = null;
	}
}

namespace Pathfinding
{
	/// <summary>
	/// The graph list of an <see cref="AstarPath"/>.
	/// </summary>
	public class AstarData
	{
		/// <summary>
		/// The graphs, in the order they were added.
		/// </summary>
		public List<GridGraph> graphs = new List<GridGraph>();

		/// <summary>
		/// Adds a graph; it is searched once it has been scanned.
		/// </summary>
		public void AddGraph(GridGraph graph)
		{
			this.graphs.Add(graph);
		}
	}
}
