// Replaces the A* Pathfinding Project's GraphUpdateObject: an area of a graph to re-test or to set walkable.
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// The area of a graph update and what it does to the nodes inside it.
	/// </summary>
	public class GraphUpdateObject
	{
		/// <summary>
		/// The area; nodes whose centre lies inside it across x and z are updated.
		/// </summary>
		public Bounds bounds;
		/// <summary>
		/// Re-test the nodes for ground and obstacles.
		/// </summary>
		public bool updatePhysics = true;
		/// <summary>
		/// Set the nodes' walkability to <see cref="setWalkability"/> after the re-test.
		/// </summary>
		public bool modifyWalkability;
		/// <summary>
		/// The walkability that <see cref="modifyWalkability"/> sets.
		/// </summary>
		public bool setWalkability;

		/// <summary>
		/// An update of the area.
		/// </summary>
		public GraphUpdateObject(Bounds b)
		{
			this.bounds = b;
		}
	}
}
