using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// System to handle the objects and its attributes.
/// </summary>
public class ObjectSystem<T> : SavableHashtableSystem where T : Entity
{
    protected Transform holder;
    protected ObjectResources<T> resources;

    /// <summary>
    /// Short name of T, used for the holder's name, for log text and for choosing the spawn branch
    /// in CreateObjects.
    /// </summary>
    string type = string.Empty;

    protected List<T> objects = new List<T>();
    protected ArrayList components = new ArrayList();

    public Transform Holder {get { return holder; }}
    /// <summary>
    /// Gets the currently spawned objects.
    /// </summary>
    /// <value>The objects.</value>
    public List<T> Objects {get { return objects; }}
    
    /// <summary>
    /// Gets the object resources.
    /// </summary>
    /// <value>The resources.</value>
    public ObjectResources<T> Resources {get { return resources; }}

    #region Methods
    /// <summary>
    /// Initialize the objectsystem with the specified object resources.
    /// </summary>
    /// <param name="resources">objects</param>
    public virtual void Initialize(ObjectResources<T> resources)
    {
        this.resources = resources;
        this.resources.Initialize();

        // ToString gives the full type name, so the "Entity", "Plant" and "Item" cases only match
        // types outside a namespace.
        type = typeof(T).ToString();
        holder = new GameObject(string.Format("{0}Holder", type)).transform;
    }

    public virtual void NewGame()
    {
    }

    #region InteractionMethods
    /// <summary>
    /// Creates a random objects within the condition.
    /// <param name="actionID">action id</param>
    /// <param name="layer">layer to find the free space at</param>
    /// <param name="match">match to take into account when checking objects count</param>
    /// <param name="maximumObjects">maximum objects allowed</param>
    /// <param name="resourceMatch">resources matching condition</param>
    /// </summary>
    public void CreateObjects(int count, string actionID, int layer, System.Predicate<T> match, int maximumObjects, System.Predicate<ObjectResourceData<T>> resourceMatch)
    {
        // Room left under the cap; for example a cap of 40 with 35 matching objects allows 5 more.
        int spawnableCount = maximumObjects - objects.FindAll(match).Count;
        if(!spawnableCount.IsPositive()) return;
        
        List<ObjectResourceData<T>> resources = new List<ObjectResourceData<T>>(this.resources.Objects.Values).FindAll(resourceMatch);
        if(resources.IsEmpty()) return;

        List<string> objectIDs = new List<string>();
        resources.HandleAction(o => objectIDs.Add(o.Component.ID));

        // default(Bounds) means no area limit, so the whole grid is searched.
        CreateObjects(count, actionID, layer, spawnableCount, default(Bounds), objectIDs.ToArray());
    }

    /// <summary>
    /// Creates a random objects within the condition.
    /// <param name="actionID">action id</param>
    /// <param name="layer">layer to find the free space at</param>
    /// <param name="match">match to take into account when checking objects count</param>
    /// <param name="maximumObjects">maximum objects allowed</param>
    /// <param name="objectIDs">list of objects to randomly choose from</param>
    /// </summary>
    public void CreateObjects(int count, string actionID, int layer, System.Predicate<T> match, int maximumObjects, params string[] objectIDs)
    {
        CreateObjects(count, actionID, layer, maximumObjects - objects.FindAll(match).Count, default(Bounds), objectIDs);
    }

    /// <summary>
    /// Creates a random objects within the condition.
    /// </summary>
    /// <param name="count">amount of objects to spawn</param>
    /// <param name="actionID">action id</param>
    /// <param name="layer">layer to find the free space at</param>
    /// <param name="maximumObjects">allowed objects</param>
    /// <param name="bounds">area of spawning</param>
    /// <param name="objectIDs">list of objects to randomly choose from</param>
    public void CreateObjects(int count, string actionID, int layer, int maximumObjects = 0, Bounds bounds = default(Bounds), params string[] objectIDs)
    {
        // A maximumObjects of zero, the default, spawns nothing.
        if(count == 0 || maximumObjects <= 0) return;

        // Max is an extension method; here it acts as a cap, for example count 100 with 5
        // spawnable gives 5.
        count = count.Max(maximumObjects);
        List<int[]> emptyLocations = new List<int[]>();

        #region FIND SPAWNABLE POSITIONS
        // Scans a fixed 80 by 80 grid of tiles.
        for(int x = 0; x < 80; x++)
        {
            for(int y = 0; y < 80; y++)
            {
                if(bounds == default(Bounds) || bounds.Contains(new Vector3(GridData.DesanitizeX(x, layer), 0, GridData.DesanitizeZ(y, layer))))
                {
                    if(GridData.CheckLocation(actionID, layer, x, y, false))
                        emptyLocations.Add(new int[2] {x, y});
                }
            }
        }
        #endregion

        // Stops early when the free tiles run out, so fewer than count objects may be spawned.
        for(; count > 0 && emptyLocations.IsFilled(); count--)
        {
            int[] emptyEntry = emptyLocations.RandomEntry();

            // Other types of T fall through and spawn nothing, but each pass still uses up a tile
            // and a count.
            switch(type)
            {
                case "Entity":
                    Manager<GameManager>.Instance.EntitySystem.CreateEntity(objectIDs.RandomEntry(), emptyEntry[0], emptyEntry[1], layer, false);
                    break;
                case "Plant":
                    // Plants ignore the layer argument; CreateRandomPlant always places them on
                    // layer 0.
                    Manager<GameManager>.Instance.PlantSystem.CreateRandomPlant(emptyEntry[0], emptyEntry[1], objectIDs);
                    break;
                case "Item":
                    GameObject obj = Manager<GameManager>.Instance.ItemSystem.CreateItem(objectIDs.RandomEntry(), emptyEntry[0], emptyEntry[1], layer, false, false);
                    Item item = obj != null ? obj.GetComponent<Item>() : null;
                    // Only shells are marked as spawned here; other collectables are left as they
                    // are.
                    if(item != null && item.CurrentStage.CollectableData != null && item.CurrentStage.CollectableData.CollectableType == ItemCollectableData.CollectableTypes.Shell)
                        item.CurrentStage.CollectableData.IsSpawned = true;
                    break;
            }

            // The used tile is removed so that no two objects in one call share a tile.
            emptyLocations.Remove(emptyEntry);
        }
    }

	/// <summary>
	/// Instantiates the object with the given id under the holder.
	/// </summary>
	/// <returns>The created object.</returns>
	/// <param name="id">Object id.</param>
	/// <param name="fromData">Set to true if this is loading from existing data.</param>
	/// <param name="storeObject">Store object.</param>
	public T CreateObject(string id, bool fromData = false, bool storeObject = false)
    {
        if(!resources.Objects.ContainsKey(id))
        {
            Debug.LogError(type + " [" + id + "] wasn't found");
            return null;
        }

        T _object = Instantiate(resources.Objects[id].ComponentResource).GetComponent(typeof(T)) as T;
        // Only a log line; a null result still throws on the next line.
        if(_object == null) Debug.Log("Path NULL = " + resources.Objects[id].Path);
        // Parented to the holder first; the positioned overload later moves the object under its
        // world's ObjectHolder.
        _object.CachedTransform.parent = holder;
        _object.Initialize(fromData, storeObject);

        return _object;
    }

    public GameObject CreateObject(string id, int x, int y, int layer = 0, bool fromData = false, bool isPlaced = false)
    {
        WorldData data = Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(layer);

        if(!data.IsValid(x, y))
        {
            Debug.LogError(string.Format("[CreateObject] Object [{0}] not at a valid position [{1}, {2}] at layer [{3}]", id, x, y, layer));
            return null;
        }

        // The new object is appended, so Last() below refers to it; if CreateObject returns null,
        // nothing is added and null is returned.
        T created = CreateObject(id, fromData);
        if(created == null) return null;
        objects.Add(created);
        objects.Last().CachedTransform.ResetLocal();
        // Each layer is shifted by WORLD_OFFSET_VECTOR times its index, for example layer 2 by
        // twice the offset.
        objects.Last().CachedTransform.position = new Vector3(x, GridData.GetHeight(x, y, layer), y) + Constants.WORLD_OFFSET_VECTOR * layer;
        objects.Last().World3D = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer);
        objects.Last().name = id + " [" + x + ", " + y + "]";
        objects.Last().CachedTransform.parent = objects.Last().World3D.ObjectHolder;
        objects.Last().UpdateAppearance();

        Manager<GameManager>.Instance.CameraSystem.GameCameraHider.AddObject(objects.Last().CachedTransform);

        if(data.ObjectTileDataLayer[x, y] == null)
            data.ObjectTileDataLayer[x, y] = new ObjectTileData();

        // Hole systems always take the tile. Other objects do not replace the tile's GridObject
        // when an item would sit on a hole, or when the tile's entity already carries an item.
        if (this.GetType() == typeof(HoleSystem) || ((data.ObjectTileDataLayer[x, y].HoleObject == null || objects.Last().Item == null) &&
            (data.ObjectTileDataLayer[x, y].EntityObject == null || data.ObjectTileDataLayer[x, y].EntityObject.Item == null)))
        {
            data.ObjectTileDataLayer[x, y].GridObject = objects.Last().gameObject;
        }
        return objects.Last().gameObject;
    }

    /// <summary>
    /// Removes the object and returns the object to its original position.
    /// </summary>
    /// <param name="component">component to remove</param>
    public void RemoveObject(T component, bool destroy = false, string particleID = "", Vector3 particleOffset = default(Vector3))
    {
        if(component != null)
        {
            objects.SafelyRemove(component);
            Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove(component);
            Manager<GameManager>.Instance.CameraSystem.GameCameraHider.RemoveObject(component.CachedTransform);

            if(component.World3D != null)
            {
                // The tile is cleared only if it still points at this object, so a tile now used
                // by another object keeps it.
                if(component.World3D.WorldData.ObjectTileDataLayer[component.DataPositionX, component.DataPositionZ] != null && component.World3D.WorldData.ObjectTileDataLayer[component.DataPositionX, component.DataPositionZ].GridObject == component.gameObject)
                    component.World3D.WorldData.ObjectTileDataLayer[component.DataPositionX, component.DataPositionZ] = null;
                
                if(component.World3D.WorldData.FarmDataLayer[component.DataPositionX, component.DataPositionZ] != null)
                    component.World3D.WorldData.FarmDataLayer[component.DataPositionX, component.DataPositionZ].Reset();
            }

            if(!string.IsNullOrEmpty(particleID)) GameResources.CreateParticle(particleID, holder, component.CachedTransform.position + particleOffset, ParticleHandler.ParticleMode.Destroy);

            // The pathfinding graph is rebuilt in the player's current world, not necessarily the
            // removed object's world.
            if(component.CollisionData.Collider != null)
                Manager<AstarManager>.Instance.UpdateGraph(Manager<GameManager>.Instance.Player.World3D.World, component.CachedTransform.position, component.CollisionData.Size, 0.05f);

            // Without destroy the GameObject stays in the scene, untracked by this system.
            if(destroy) Destroy(component.gameObject);

            Manager<GameManager>.Instance.Player.UpdateInteraction();
        }
    }

    /// <summary>
    /// Finds the cloest object to a specified object type and predefined position.
    /// </summary>
    /// <param name="_id">id</param>
    /// <param name="_position">position</param>
    /// <returns>Object closest by predefined position</returns>
    public T FindClosestObject(string _id, Vector3 _position)
    {
        T closestObject = null;

        // Distances are compared as squares to skip the square root; ties keep the first object
        // found.
        foreach(T obj in objects.FindAll(o => o.ID == _id))
        {
            if(closestObject == null || (obj.CachedTransform.position - _position).sqrMagnitude < (closestObject.CachedTransform.position - _position).sqrMagnitude)
                closestObject = obj;
        }

        return closestObject;
    }
    #endregion

    #region SetData
    /// <summary>
    /// Sets the save data of the class of the manager without attaching it to a predefined variable.<p/>Example:<br/>
    /// saveData = savedata["managerclassname"]<br/>
    /// Don't use this if you want to get some data from this manager manually instead use it altogether.
    /// </summary>
    protected override void SetData()
    {
        SetList(HashtableExtensions.GetArrayList(saveData, "Objects"));
    }
    
    protected virtual void SetList(ArrayList _components)
    {
        // Keeps a reference to the loaded list; GetList clears and reuses the same list when
        // saving.
        components = _components;

        foreach(object entry in components)
            CreateObject(entry.ToHashtable());
    }

    protected virtual GameObject CreateObject(Hashtable data)
    {
        // Saved IDs that no longer exist in the resources are skipped without a log.
        if(!resources.Objects.ContainsKey(data.Get("ID")))
            return null;

        GameObject _object = CreateObject(data.Get("ID"), HandleData.StringToInt(0, data.Get("X")), HandleData.StringToInt(0, data.Get("Y")), HandleData.StringToInt(0, data.Get("Layer")), true);
        if(_object == null) return null;

        T type = _object.GetComponent(typeof(T)) as T;
        type.SetData(data);
        // The per-object save data is emptied once it has been applied, so it is not kept around
        // afterwards.
        type.SaveData.Clear();

        return _object;
    }
    #endregion

    #region GetData
    /// <summary>
    /// Gets the save data and saves this class with added data.<p/>Example:<br/>
    /// data.Add(className, saveData);<br/>
    /// Don't use this if you want to store some data to this data manually instead use it altogether.
    /// </summary>
    /// <param name="data">data to save to</param>
    public override void GetData(Hashtable data)
    {
        saveData.Set("Objects", GetList());
        base.GetData(data);
    }
    
    protected virtual ArrayList GetList()
    {
        components.Clear();

        for(int i = 0; i < objects.Count; i++)
        {
            Hashtable componentData = objects[i].GetData();
            // Entries with only one key, presumably the ID, are not saved.
            if(componentData.Count > 1)
           	    components.Add(componentData);
        }

        return components;
    }
    #endregion
    #endregion
}
