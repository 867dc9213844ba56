/*
 * Keeps the scene-side containers for one world: which world it is, a stored reference to its
 * WorldData, and parent transforms for terrain and objects. The constructor always creates an
 * object holder, but creates a terrain holder only for Worlds.World. MakePlane places a large quad
 * under each world, offset by the world's layer. LoadTerrain and LoadCollisionMesh instantiate the
 * terrain prefabs.
 */
using UnityEngine;

public class World3D
{
    // We create no 'WorldData' within the creation of this class, we store its reference instead (WorldData should do the work)
    public enum Worlds { World, Playerhouse, Shop, Pirateshack, Bakery, Townhall, Museum, MuseumAquarium, MuseumBugs, Planehouse, MayorMansion, Contractor, MuseumShells, Tent }
    private Worlds world;
    private WorldData worldData;

    private Transform groundHolder;
    private Transform objectHolder;

    Vector3 doorPosition = Vector3.zero;

    public World3D(Worlds _world, WorldData _worldData)
    {
        this.world = _world;

        worldData = _worldData;

        if (world == Worlds.World) {
            groundHolder = new GameObject("[" + world + "] Terrain").transform;
        }

        objectHolder = new GameObject("[" + world + "] Objects").transform;
    }



    public Worlds World { get { return world; } }
    /// <summary>
    /// Layer is the enum's ordinal. For example, Shop is 2, so its plane sits two
    /// WORLD_OFFSET_VECTOR steps away from World.
    /// </summary>
    public int Layer { get { return (int)world; } }
    public WorldData WorldData { get { return worldData; } }

    public Transform ObjectHolder { get { return objectHolder; } }

    public Vector3 DoorPosition { get { return doorPosition; } set { doorPosition = value; } }


    public void MakePlane(bool isSea)
    {
        Transform plane = Object.Instantiate(GameResources.Quad).transform;
        // The quad is centred at (40, 0, 40), shifted by this world's layer offset.
        plane.position = (new Vector3(40f, 0f, 40f) + Constants.WORLD_OFFSET_VECTOR * Layer);
        plane.localScale = new Vector3(100f, 1f, 100f);

        // For sea, the quad keeps its prefab material and height.
        if (isSea) {
        } else {
            plane.GetComponent<Renderer>().sharedMaterial = GameResources.Materials["BLACK"];
            plane.name = "Black Plane";
            // The black plane sits 0.3 below ground level.
            plane.transform.position += new Vector3(0f, -0.3f, 0f);
        }

        plane.parent = objectHolder.transform;

        plane.GetComponent<Renderer>().enabled = true;
    }

    public void LoadTerrain()
    {
        var terrain = Object.Instantiate(GameResources.GetGameObject("TERRAIN"));
            // groundHolder is set only for Worlds.World; for other worlds it is null, which leaves
            // the terrain at the scene root.
            terrain.transform.parent = groundHolder;
    }

    public void LoadCollisionMesh()
    {
        // The collision mesh is loaded by resource path and is not parented to either holder.
        Object.Instantiate((GameObject)Resources.Load("Prefabs/Terrain/collisionmesh"));
    }
}
