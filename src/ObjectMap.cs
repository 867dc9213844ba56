/*
 * Holds the serialized layout of one world layer, objects grouped by type plus NPC placements, and
 * turns it into scene content. The constructor creates one group per ObjectMapData.Types value.
 * Build places objects and structures once per map. NewGame adds entities, items and plants and
 * refreshes structures for a fresh game. BuildNPCs spawns the listed NPCs and then empties the
 * list. Each placement entry stores grid coordinates and a rotation in degrees; adding the layer's
 * world offset turns the coordinates into a world position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ObjectMap
{
    [SerializeField]
    private World3D.Worlds world;

    [SerializeField]
    private List<ObjectMapData> objectMapData = new();
    [SerializeField]
    private List<ObjectMapNPCData> npcs = new();

    /// <summary>
    /// Not serialized. Build sets it so that repeated calls on the same instance place nothing
    /// twice.
    /// </summary>
    private bool isBuild;

    public ObjectMap(World3D.Worlds _world)
    {
        world = _world;

        foreach (ObjectMapData.Types dataType in Enum.GetValues(typeof(ObjectMapData.Types)))
            objectMapData.Add(new ObjectMapData(dataType));
    }

    public World3D.Worlds World
    {
        get => world;
        set => world = value;
    }

    /// <summary>
    /// The layer index is the numeric value of the world enum and selects world data, heights and
    /// offsets.
    /// </summary>
    public int Layer => (int)world;

    public List<ObjectMapData> ObjectMapData => objectMapData;
    public List<ObjectMapNPCData> NPCs => npcs;

    public bool IsBuild => isBuild;

    public void AddNPC() { npcs.Add(new()); }
    public void RemoveNPC(ObjectMapNPCData data) { npcs.SafelyRemove(data); }

    public void Build()
    {
        if (!isBuild)
        {
            objectMapData.ForEach(o => o.Build(Layer));

            isBuild = true;
        }
    }

    /// <summary>
    /// Spawns every NPC entry, refreshes the game manager's NPC state, then clears the entries, so
    /// a second call spawns nothing.
    /// </summary>
    public void BuildNPCs()
    {
        foreach (ObjectMapNPCData objectiMapData in npcs)
            CreateNPC(objectiMapData.Type.ToString(), objectiMapData.Coordinates[0], objectiMapData.Coordinates[1], objectiMapData.Rotation);

        Manager<GameManager>.Instance.UpdateNPCs();
        npcs.Clear();
    }

    /// <summary>
    /// Instantiates the prefab registered under the type name, then calls RemoveObject for that
    /// type. The NPC component is registered both by enum and by string; only NPCs of the outside
    /// World are added to OutsideNPCs.
    /// </summary>
    private void CreateNPC(string type, int x, int y, int rotation)
    {
        GameObject npcObject = GameObject.Instantiate(GameResources.NPCs.Objects[type].Resource) as GameObject;

        GameResources.NPCs.RemoveObject(type);

        Transform newTransform = npcObject.transform;

        // Grid x and y become world x and z plus offset times layer, the inverse of
        // GridData.SanitizeX/Z, with the height taken from GridData.GetHeight.
        newTransform.position = new Vector3(x, GridData.GetHeight(x, y, Layer), y) + (Constants.WORLD_OFFSET_VECTOR * Layer);
        newTransform.name = type + " [" + x + ", " + y + "]";
        newTransform.parent = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(Layer).ObjectHolder;
        newTransform.eulerAngles = new Vector3(0.0f, rotation, 0.0f);

        NPC npcComponent = newTransform.GetComponent<NPC>();

        Manager<GameManager>.Instance.NPCs.Add(npcComponent.npcType, npcComponent);
        Manager<GameManager>.Instance.NPCsByString.Add(npcComponent.npcType.ToString(), npcComponent);

        newTransform.GetComponent<NPC>().World3D = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(Layer);

        if (world == World3D.Worlds.World)
            Manager<GameManager>.Instance.OutsideNPCs.Add(npcComponent);
    }

    public void NewGame()
    {
        objectMapData.ForEach(o => o.NewGame(Layer));
    }

    /// <summary>
    /// Clears each group's entries first, then the shared GameResources.
    /// </summary>
    public void Clear()
    {
        objectMapData.Clear(o => o.Clear());
        GameResources.Clear();
    }
}

[Serializable]
public class ObjectMapData
{
    public enum Types { Object, Entity, Item, Plant, Structure }

    [SerializeField]
    private Types type;

    [SerializeField]
    private int selectedObject;
    private string[] objectNames;
    [SerializeField]
    private List<ObjectMapDataObject> objects = new();

    public ObjectMapData(Types _type) { type = _type; }

    public Types Type => type;

    public List<ObjectMapDataObject> Objects => objects;

    public int SelectedObject { get { return selectedObject; } set { selectedObject = value; } }
    /// <summary>
    /// Rebuilds the labels on every read, reusing the array while the count is unchanged. A
    /// specific entry with id X in second place reads "2) X"; random entries read "RANDOM".
    /// </summary>
    public string[] ObjectNames 
    {
        get
        {
            if (objectNames == null || objectNames.Length != Objects.Count)
                objectNames = new string[Objects.Count];

            for (int i = 0; i < Objects.Count; i++)
                objectNames[i] = (i + 1) + ") " + ((Objects[i].Type == ObjectMapDataObject.Types.Specific) ? Objects[i].ID : "RANDOM");

            return objectNames;
        }
    }

    /// <summary>
    /// The newly added entry becomes the selected one.
    /// </summary>
    public void Add() { objects.Add(new()); selectedObject = objects.Count - 1; }
    /// <summary>
    /// The entry's placements are cleared before it leaves the list.
    /// </summary>
    public void Remove(ObjectMapDataObject mapObject) { mapObject.Clear(); objects.Remove(mapObject); }

    public void Build(int layer)
    {
        objects.ForEach(o => o.Build(type, layer));
    }

    public void NewGame(int layer)
    {
        objects.ForEach(o => o.NewGame(type, layer));
    }

    public void Clear() { objects.Clear(o => o.Clear()); }
}

[Serializable]
public class ObjectMapDataObject
{
    public enum Types { Specific, Random }

    [SerializeField]
    private Types type;

    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    private PlantData.Categories category;
    [SerializeField]
    private List<ObjectMapDataObjectData> objects = new();

    /// <summary>
    /// A new entry starts with one empty placement.
    /// </summary>
    public ObjectMapDataObject() { Add(); }

    public Types Type { get { return type; } set { type = value; } }
    public string ID { get { return id; } set { id = value; } }
    public PlantData.Categories Category { get { return category; } set { category = value; } }

    public List<ObjectMapDataObjectData> Objects => objects;

    public void Add() { objects.Add(new()); }
    public void Remove(ObjectMapDataObjectData mapDataObject) { objects.Remove(mapDataObject); }
    public void Clear() { objects.Clear(); }

    /// <summary>
    /// Only Object and Structure groups create anything here; the other group types are handled by
    /// NewGame. Structures receive whether the active save id has a stored key, plus their stage
    /// index.
    /// </summary>
    public void Build(ObjectMapData.Types _type, int _layer)
    {
        foreach (ObjectMapDataObjectData data in objects)
        {
            Entity newObject = null;

            switch (_type)
            {
                case (ObjectMapData.Types.Object): GameResources.CreateObject(id, data.Coordinates[0], data.Coordinates[1], data.Rotation, _layer, data.IsSolid, true); break;
                case (ObjectMapData.Types.Structure): newObject = Manager<GameManager>.Instance.StructureSystem.CreateStructure(id, data.Coordinates[0], data.Coordinates[1], _layer, HandleData.HasKey(HandleData.ActiveSaveId), data.StageIndex).GetComponent<Entity>(); break;
            }

            if (newObject != null)
            {
                // The stored rotation is applied as a Y angle in degrees and then converted to
                // quarter turns. Unity returns eulerAngles within 0 to 360, so 270 and -90 both
                // give 3.
                newObject.CachedTransform.eulerAngles = new Vector3(0.0f, data.Rotation, 0.0f);
                newObject.Rotation = Mathf.RoundToInt(newObject.CachedTransform.eulerAngles.y / 90.0f);
            }
        }
    }

    /// <summary>
    /// Entities, items and plants are created only here. Structures are not created; they are
    /// looked up by id and updated when found. The candidate list holds the entry category's plants
    /// flagged CanBeRandom and is built before the loop, even for specific entries.
    /// </summary>
    public void NewGame(ObjectMapData.Types _type, int _layer)
    {
        List<Plant> plantList = Manager<GameManager>.Instance.PlantSystem.Categories[category].FindAll(p => p.Data.CanBeRandom);

        foreach (ObjectMapDataObjectData data in objects)
        {
            Entity newObject = null;

            switch (_type)
            {
                case (ObjectMapData.Types.Entity): newObject = Manager<GameManager>.Instance.EntitySystem.CreateEntity(id, data.Coordinates[0], data.Coordinates[1], _layer, false).GetComponent<Entity>(); break;
                case (ObjectMapData.Types.Item): newObject = Manager<GameManager>.Instance.ItemSystem.CreateItem(id, data.Coordinates[0], data.Coordinates[1], _layer, false, false).GetComponent<Entity>(); break;
                case (ObjectMapData.Types.Plant):
                {
                    // Specific entries use the stored id and stage index; random entries pick any
                    // candidate and start at stage 0.
                    if (type == Types.Specific)
                        Manager<GameManager>.Instance.PlantSystem.CreatePlant(id, data.Coordinates[0], data.Coordinates[1], _layer, false, data.StageIndex);
                    else Manager<GameManager>.Instance.PlantSystem.CreatePlant(plantList.RandomEntry().ID, data.Coordinates[0], data.Coordinates[1], _layer, false, 0);
                }
                break;
                case (ObjectMapData.Types.Structure):
                {
                    Structure structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.ID == id);

                    if (structure != null)
                        structure.UpdateObject();
                }
                break;
            }

            if (newObject != null)
            {
                newObject.CachedTransform.eulerAngles = new Vector3(0.0f, data.Rotation, 0.0f);
                newObject.Rotation = Mathf.RoundToInt(newObject.CachedTransform.eulerAngles.y / 90.0f);
            }
        }
    }
}

[Serializable]
public class ObjectMapDataObjectData
{
    /// <summary>
    /// Grid x and z in the layer's data coordinates, at index 0 and 1.
    /// </summary>
    [SerializeField]
    private int[] coordinates = new int[2];
    [SerializeField]
    private int rotation;
    [SerializeField]
    private int stageIndex;
    [SerializeField]
    private bool isSolid;

    public ObjectMapDataObjectData() { }

    public int[] Coordinates => coordinates;
    public int Rotation { get { return rotation; } set { rotation = value; } }
    public int StageIndex { get { return stageIndex; } set { stageIndex = value; } }
    public bool IsSolid { get { return isSolid; } set { isSolid = value; } }
}

[Serializable]
public class ObjectMapNPCData
{
    [SerializeField]
    private NPC.NPCType type;

    [SerializeField]
    private int[] coordinates = new int[2];
    [SerializeField]
    private int rotation;

    public ObjectMapNPCData() { }

    public NPC.NPCType Type { get { return type; } set { type = value; } }
    public int[] Coordinates => coordinates;
    public int Rotation { get { return rotation; } set { rotation = value; } }
}
