/*
 * Builds one A* grid graph per world, sized from that world's ground mesh collider, and keeps them
 * in a dictionary keyed by the world's integer value. Initialize must run before AddGraph, because
 * AddGraph uses the AstarPath component that Initialize fetches. Scan and the graph updates then
 * look up graphs by world. The public UpdateGraph overloads start coroutines that wait one frame
 * and then update an area of that world's graph; one overload afterwards calls back with a target
 * and path settings.
 */
using UnityEngine;
using Pathfinding;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AstarPath))]
public class AstarManager : Manager<AstarManager>
{
    [SerializeField]
    float nodeSize = 1f/3f;

    AstarPath astarPath;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so AddGraph checks Added before creating a graph.
    /// </summary>
    Dictionary<int, GridGraph> allGridGraphs = new Dictionary<int, GridGraph>();

    GameObject obstaclePrefab;

    public GameObject ObstaclePrefab
    {
        get { return obstaclePrefab; }
    }

    public override void Initialize()
    {
        base.Initialize();

        astarPath = GetComponent<AstarPath>();
        obstaclePrefab = (GameObject)Resources.Load("Prefabs/AStar/Obstacle");
    }

    public void AddGraph(World3D.Worlds world, bool scanAfter = true)
    {
        if (Added(world))
            return;

        // Each branch finds its collider by scene object name, so the named object must exist in
        // the loaded scene.
        if (world == World3D.Worlds.World)
        {
            AddGraphWithMeshCollider(World3D.Worlds.World, GameObject.Find("_collisionGround").GetComponent<MeshCollider>(), scanAfter);
        }
        else if (world == World3D.Worlds.Playerhouse)
        {
            AddGraphWithMeshCollider(World3D.Worlds.Playerhouse, GameObject.Find("Playerhouse_Terrain").GetComponentInChildren<MeshCollider>(), scanAfter);
        }
        else
        {
            AddGraphWithMeshCollider(world, GameObject.Find("[" + world.ToString() + "] Objects").GetComponentInChildren<MeshCollider>(), scanAfter);
        }
    }

    private void AddGraphWithMeshCollider(World3D.Worlds world, Collider collider, bool scanOnCreate = false)
    {
        GridGraph gridGraph = new GridGraph();
        astarPath.astarData.AddGraph(gridGraph);

        gridGraph.nodeSize = nodeSize;
        // The starting center is the collider bounds' minimum corner in x and z, placed at height
        // -1.
        Vector3 gridCenter = new Vector3(collider.bounds.center.x - collider.bounds.extents.x, -1, collider.bounds.center.z - collider.bounds.extents.z);
        gridGraph.center = gridCenter;
        gridGraph.rotation = Vector3.zero;
        gridGraph.cutCorners = true;
        gridGraph.neighbours = NumNeighbours.Four;
        gridGraph.maxClimb = 0.8f;
        gridGraph.maxSlope = 50f;
        gridGraph.erodeIterations = 0;
        // For example, extents.x of 10 gives RoundToInt(10 * 2.2 * 3) = 66 nodes, which span 22
        // units at one-third node size: 1.1 times the collider's 20-unit width.
        gridGraph.width = Mathf.RoundToInt(collider.bounds.extents.x * 2.2f * 3);
        gridGraph.depth = Mathf.RoundToInt(collider.bounds.extents.z * 2.2f * 3);
        gridGraph.UpdateSizeFromWidthDepth();
        gridGraph.collision.type = ColliderType.Ray;
        gridGraph.collision.collisionCheck = true;
        gridGraph.collision.height = 1.5f;
        gridGraph.collision.collisionOffset = 0;
        // Obstacles are tested on layers 12 and 13, and the height rays hit layer 9.
        gridGraph.collision.mask = new LayerMask() { value = (1 << 12) + (1 << 13) };
        gridGraph.collision.heightCheck = true;
        gridGraph.collision.heightMask = new LayerMask() { value = (1 << 9) };
        gridGraph.GenerateMatrix();
        // The matrix maps graph-space (0,0,0), the grid's corner, to world point p. Shifting the
        // center by the corner's offset moves that corner onto the bounds' minimum corner computed
        // above. The center is then rounded to whole units.
        Vector3 p = gridGraph.matrix.MultiplyPoint3x4(new Vector3(0, 0, 0));
        Vector3 p2 = p - gridGraph.center;
        p = gridGraph.center;
        gridGraph.center = p - p2;
        gridGraph.center = new Vector3(Mathf.Round(gridGraph.center.x), Mathf.Round(gridGraph.center.y), Mathf.Round(gridGraph.center.z));
        gridGraph.UpdateSizeFromWidthDepth();
        gridGraph.name = world.ToString();

        // The graph is registered before the optional scan, so Added reports it even when scanning
        // is deferred to Scan.
        allGridGraphs.Add((int)world, gridGraph);

        if (scanOnCreate)
            gridGraph.ScanInternal();
    }

    /// <summary>
    /// Scan the specified world.
    /// </summary>
    /// <param name="world">World.</param>
    public void Scan(World3D.Worlds world)
    {
        // Indexes the dictionary directly, so it throws KeyNotFoundException if AddGraph has not
        // been called for this world.
        allGridGraphs[(int)world].ScanInternal();
    }

    /// <summary>
    /// Determines if the specified world is already added.
    /// </summary>
    /// <param name="world">World.</param>
    public bool Added(World3D.Worlds world)
    {
        return allGridGraphs.ContainsKey((int)world);
    }

    /// <summary>
    /// Updates the graph for specified world.
    /// </summary>
    /// <param name="world">World.</param>
    /// <param name="position">Position.</param>
    /// <param name="size">Size.</param>
    /// <param name="waitTime">Wait time.</param>
    public void UpdateGraph(World3D.Worlds world, Vector3 position, Vector3 size, float waitTime = 0)
    {
        // The update volume's height is always forced to 5, whatever y the caller passes.
        size.y = 5;
        StartCoroutine(UpdateGraph(world, new GraphUpdateObject(new Bounds(position, size)), waitTime));
    }

    /// <summary>
    /// Updates the graph for specified world and call method when completed.
    /// </summary>
    /// <param name="world">World.</param>
    /// <param name="position">Position.</param>
    /// <param name="size">Size.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="target">Target.</param>
    /// <param name="settings">Settings.</param>
    /// <param name="waitTime">Wait time.</param>
    public void UpdateGraph(World3D.Worlds world, Vector3 position, Vector3 size, navigationAfterGraphUpdate callback, Vector3 target, HandlePath.PathSettings settings, float waitTime = 0)
    {
        size.y = 5;
        StartCoroutine(UpdateGraph(world, new GraphUpdateObject(new Bounds(position, size)), callback, target, settings, waitTime));
    }

    /// <summary>
    /// Update the graph on the next frame.
    /// </summary>
    /// <returns>The graph.</returns>
    /// <param name="world">World.</param>
    /// <param name="waitTime">Wait time.</param>
    public IEnumerator UpdateGraph(World3D.Worlds world, GraphUpdateObject ob, float waitTime = 0)
    {
        // Yields one frame, so the update runs on the next frame rather than inside the caller's
        // frame.
        yield return 0;

        if (allGridGraphs.ContainsKey((int)world))
        {
            GridGraph gridGraph = allGridGraphs[(int)world];

            if (gridGraph != null)
                gridGraph.UpdateArea(ob);
        }
    }

    /// <summary>
    /// Update the graph on the next frame and call method when completed.
    /// </summary>
    /// <returns>The graph.</returns>
    /// <param name="world">World.</param>
    /// <param name="waitTime">Wait time.</param>
    /// <param name="callback">Callback.</param>
    /// <param name="target">Target.</param>
    /// <param name="settings">Settings.</param>
    public IEnumerator UpdateGraph(World3D.Worlds world, GraphUpdateObject ob, navigationAfterGraphUpdate callback, Vector3 target, HandlePath.PathSettings settings, float waitTime = 0)
    {
        yield return 0;

        if (allGridGraphs.ContainsKey((int)world))
        {
            GridGraph gridGraph = allGridGraphs[(int)world];

            if (gridGraph != null)
                gridGraph.UpdateArea(ob);

            // The callback runs only when the world has a dictionary entry, so a world never added
            // gets no update and no callback.
            if (callback != null)
                callback(target, settings);
        }
    }

    public delegate void navigationAfterGraphUpdate(Vector3 target, HandlePath.PathSettings settings = null);
}
