/*
 * Loads game assets from Unity Resources into static tables, then hands them out or instantiates
 * them for other systems. LoadAll has to run first, because every getter and factory reads the
 * filled dictionaries. Most prefabs and particles load at once into objects, while the others only
 * register a path in objectPaths and load on their first GetObject call. CreateObject and
 * CreateParticle send each prefab through ThemeEventManager.GetGameObject before cloning it, then
 * place and parent the clone. Animation and holder objects are kept in pools under a shared
 * PoolHolder, and Clear drops the ids that CreateObject marked for removal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Path = System.IO.Path;

// Controls all of the game resources, and lets other sub systems gather them
public class GameResources
{
    // We have quads for item meshes, projectilemeshes, and other meshes that we need to iterate through, we pool this here
    private static GameObject quad;

    // Every time we use 'new NPC', load a material from the path or load from an object, we're filling the game memory slowly. Build it in here so we can free it on exit
    private static Dictionary<string, Material> materials = new Dictionary<string, Material>();
    /// <summary>
    /// Built by the static field initializer when the class is first used, so it exists before
    /// LoadAll runs.
    /// </summary>
    private static ObjectResources<NPC> npcs = new ObjectResources<NPC>("Characters/NPCs", true);
    /// <summary>
    /// Keyed by mesh asset name, plus the two alias keys that LoadCatalogueTabs adds.
    /// </summary>
    private static Dictionary<string, Mesh> categories = new Dictionary<string, Mesh>();
    private static Dictionary<string, GameObject> questIcons = new Dictionary<string, GameObject>();
    /// <summary>
    /// Maps an id to a Resources path that has not been loaded yet. GetObject reads this only when
    /// objects has no entry for the id.
    /// </summary>
    private static Dictionary<string, string> objectPaths = new Dictionary<string, string>();
    /// <summary>
    /// Holds every loaded asset by id, whether it was loaded in LoadObjects or on first request.
    /// </summary>
    private static Dictionary<string, Object> objects = new Dictionary<string, Object>();
    /// <summary>
    /// Ids that CreateObject marked to be dropped from objects on the next Clear.
    /// </summary>
    private static List<string> objectsToRemove = new List<string>();

    // Pooling for speed
    private static List<AnimateObject> animationPool = new List<AnimateObject>();
    /// <summary>
    /// Inactive holder GameObjects made by FillPool. It is private, so only FillPool adds to it.
    /// </summary>
    private static List<GameObject> holderPool = new List<GameObject>();

    // GETTERS

    public static GameObject Quad { get { return quad; } }
    public static Dictionary<string, Material> Materials { get { return materials; } }
    public static ObjectResources<NPC> NPCs { get { return npcs; } }
    public static Dictionary<string, Mesh> Categories { get { return categories; } }
    public static Dictionary<string, GameObject> QuestIcons { get { return questIcons; } }
    /// <summary>
    /// Returns true for an id that has a path but is not loaded yet. If that path finds nothing,
    /// Resources.Load returns null, and GetObject caches and returns that null.
    /// </summary>
    public static bool HasObject(string id) { return objectPaths.ContainsKey(id) || objects.ContainsKey(id); }
    public static Object GetObject(string id) 
    { 
        // Lazy load: the first request for an id loads it from its path into the objects cache,
        // so each asset loads once and later calls skip the path lookup.
        if (!objects.ContainsKey(id) && objectPaths.ContainsKey(id)) { objects.Add(id, Resources.Load(objectPaths[id])); }
        // Gives null for an id found in neither table.
        return objects.ContainsKey(id) ? objects[id] : null; 
    }
    /// <summary>
    /// Pairs a world enum value with its terrain map texture. The texture can be null, as
    /// LoadInteriors shows.
    /// </summary>
    public struct WorldMap 
    {
        public World3D.Worlds World;
        public Texture2D Map;
        public WorldMap(World3D.Worlds _world, Texture2D _map) { World = _world; Map = _map; }
    }
    private static WorldMap exteriorMap;
    public static WorldMap ExteriorMap { get { return exteriorMap; } }
    private static WorldMap[] interiorMaps;
    public static WorldMap[] InteriorMaps { get { return interiorMaps; } }


    // This needs to be called once, and only once.
    public static void LoadAll()
    {
        // The order matters. LoadObjects must come before FillPool, which clones the
        // ANIMATE_OBJECT entry. A second call throws, because the Dictionary.Add calls below
        // reject keys already present.
        LoadPrefabs();
        LoadMaterials();
        LoadCatalogueTabs();
        LoadQuestIcons();
        LoadObjects();
        LoadInteriors();
        FillPool(10, 1);
    }

    // Load the reused prefabs
    public static void LoadPrefabs()
    {
        // The as cast gives null if the asset is missing or is not a GameObject.
        quad = Resources.Load("Prefabs/Objects/Quad") as GameObject;
    }

    // Material functions
    public static void LoadMaterials()
    {
        materials.Add("BLACK", Resources.Load("Materials/Colors/black") as Material);
        materials.Add("DYNAMIC", Resources.Load("Materials/Colors/color_palette_dynamic") as Material);
        // The hole materials are stored as whatever ThemeEventManager.GetMaterial returns for the
        // loaded material. The two color entries above are stored exactly as loaded.
        materials.Add("OPEN_HOLE", Manager<ThemeEventManager>.Instance.GetMaterial(Resources.Load("Materials/Environment/Objects/shovel_hole") as Material));
        materials.Add("CLOSED_HOLE", Manager<ThemeEventManager>.Instance.GetMaterial(Resources.Load("Materials/Environment/Objects/shovel_pile") as Material));
    }

    // Load catalogue tab meshes
    public static void LoadCatalogueTabs()
    {
        // Resources.LoadAll returns every asset in the folder. Only meshes are kept, under their
        // asset names.
        foreach (Object category in Resources.LoadAll("Models/UI/Icons/Categories"))
        {
            if (category is Mesh)
                categories.Add(category.name, category as Mesh);
        }
        // The typed load returns the Clothing mesh only. Add throws if the folder already had a
        // mesh named Shirt.
        categories.Add("Shirt", Resources.Load("Models/UI/Icons/Categories/Clothing", typeof(Mesh)) as Mesh);
        // Reuses the mesh loaded under Seeds. This throws KeyNotFoundException if the folder had
        // no mesh named Seeds.
        categories.Add("Seedbox", categories["Seeds"]);
    }

    // Load quest icons into dictionary for quick use
    public static void LoadQuestIcons()
    {
        // Keyed by asset name, so two assets with the same name make Add throw. Assets that are
        // not GameObjects are stored as null by the as cast.
        foreach (Object questIcon in Resources.LoadAll("Prefabs/UI/Objects/Icons/Quests"))
            questIcons.Add(questIcon.name, questIcon as GameObject);
    }

    /// <summary>
    /// Fills both tables. objects.Add entries load right now, and objectPaths.Add entries wait for
    /// GetObject. If an id is in both tables, GetObject returns the objects entry and never reads
    /// the path.
    /// </summary>
    public static void LoadObjects()
    {
        // List of object paths for withdrawal
        // Objects
        objectPaths.Add("PIER", "Prefabs/Objects/Environment/Outdoor/Pier");
        objectPaths.Add("SPECIALPLOT", "Prefabs/Objects/Environment/Outdoor/SpecialPlot");
        objectPaths.Add("BUILDING_DOOR", "Prefabs/Objects/Buildings/Door");
        // TERRAIN loads right away, unlike the path-only entries around it.
        objects.Add("TERRAIN", Resources.Load("Prefabs/Terrain/Terrain"));
        // Buildings
        objectPaths.Add("INTERIOR_BAKERY", "Prefabs/Objects/Buildings/Interiors/Bakery_Terrain");
        objectPaths.Add("INTERIOR_MUSEUM", "Prefabs/Objects/Buildings/Interiors/Museum_Terrain");
        objectPaths.Add("INTERIOR_MUSEUMAQUARIUM", "Prefabs/Objects/Buildings/Interiors/MuseumAquarium_Terrain");
        objectPaths.Add("INTERIOR_MUSEUMBUGS", "Prefabs/Objects/Buildings/Interiors/MuseumBugs_Terrain");
        objectPaths.Add("INTERIOR_MUSEUMSHELLS", "Prefabs/Objects/Buildings/Interiors/MuseumShells_Terrain");
        objectPaths.Add("INTERIOR_PIRATESHACK", "Prefabs/Objects/Buildings/Interiors/Pirateshack_Terrain");
        objectPaths.Add("INTERIOR_PLAYERHOUSE", "Prefabs/Objects/Buildings/Interiors/Playerhouse_Terrain");
        objectPaths.Add("INTERIOR_SHOP", "Prefabs/Objects/Buildings/Interiors/Shop_Terrain");
        objectPaths.Add("INTERIOR_TOWNHALL", "Prefabs/Objects/Buildings/Interiors/Townhall_Terrain");
        objectPaths.Add("INTERIOR_PLANEHOUSE", "Prefabs/Objects/Buildings/Interiors/Planehouse_Terrain");
        objectPaths.Add("INTERIOR_MAYORMANSION", "Prefabs/Objects/Buildings/Interiors/Mayormansion_Terrain");
        objectPaths.Add("INTERIOR_CONTRACTOR", "Prefabs/Objects/Buildings/Interiors/Contractor_Terrain");
        objectPaths.Add("INTERIOR_TENT", "Prefabs/Objects/Buildings/Interiors/Tent_Terrain");
        // Furniture
        objectPaths.Add("FURNITURE_SHOP", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureShop");
        objectPaths.Add("FURNITURE_MUSEUM", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureMuseum");
        objectPaths.Add("FURNITURE_MUSEUM_BUGS", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureMuseumBugs");
        objectPaths.Add("FURNITURE_MUSEUM_AQUA", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureMuseumAquarium");
        objectPaths.Add("FURNITURE_MUSEUM_SHELLS", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureMuseumShells");
        objectPaths.Add("FURNITURE_PIRATESHACK", "Prefabs/Objects/Buildings/Interiors/Furniture/FurniturePirateshack");
        objectPaths.Add("FURNITURE_BAKERY", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureBakery");
        objectPaths.Add("FURNITURE_TOWNHALL", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureTownhall");
        objectPaths.Add("FURNITURE_PLAYERHOUSE", "Prefabs/Objects/Buildings/Interiors/Furniture/FurniturePlayerhouse");
        objectPaths.Add("FURNITURE_PLANEHOUSE", "Prefabs/Objects/Buildings/Interiors/Furniture/FurniturePlanehouse");
        objectPaths.Add("FURNITURE_MAYORMANSION", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureMayorMansion");
        objectPaths.Add("FURNITURE_CONTRACTOR", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureContractor");
        objectPaths.Add("FURNITURE_TENT", "Prefabs/Objects/Buildings/Interiors/Furniture/FurnitureTent");
        objectPaths.Add("COUNTER", "Prefabs/Objects/Furniture/Counter");
        objectPaths.Add("COUNTER_HORIZONTAL", "Prefabs/Objects/Furniture/CounterHorizontal");
        objectPaths.Add("COUNTER_SMALL", "Prefabs/Objects/Furniture/CounterSmall");
        objectPaths.Add("COUNTER_LOW", "Prefabs/Objects/Furniture/CounterLow");
        objectPaths.Add("MANNEQUIN", "Prefabs/Objects/Furniture/MannequinShop");
        objectPaths.Add("MARKETSTALL", "Prefabs/Objects/Buildings/Marketstall/Marketstall");
        objectPaths.Add("BED_BLUE", "Prefabs/Objects/Furniture/BedBlue");
        // Particles
        objects.Add("RAKEGROUND", Resources.Load("Prefabs/Objects/Environment/Outdoor/RakeGround"));
        objects.Add("POURWATER", Resources.Load("Prefabs/Particles/WateringcanWater"));
        objects.Add("DUSTPUFF", Resources.Load("Prefabs/Particles/DustPuff"));
        objects.Add("DUSTPUFFMEDIUM", Resources.Load("Prefabs/Particles/DustPuffMedium"));
        objects.Add("DUSTPUFFBIG", Resources.Load("Prefabs/Particles/DustPuffBig"));
        objects.Add("DUSTPUFFDUSTING", Resources.Load("Prefabs/Particles/DustPuffDusting"));
        objects.Add("DUSTPUFFLARGEBUILDING", Resources.Load("Prefabs/Particles/DustPuffLargeBuilding"));
        objects.Add("DUSTPUFFTALLBUILDING", Resources.Load("Prefabs/Particles/DustPuffTallBuilding"));
        objects.Add("DUSTPUFFFRUITIMPACT", Resources.Load("Prefabs/Particles/DustPuffFruitImpact"));
        objects.Add("DUSTPUFFTREE", Resources.Load("Prefabs/Particles/DustPuffTree"));
        objects.Add("AXETREEHIT", Resources.Load("Prefabs/Particles/AxeTreeHit"));
        objects.Add("DESTROYWEED", Resources.Load("Prefabs/Particles/DestroyWeed"));
        objects.Add("NEWFRUIT", Resources.Load("Prefabs/Particles/NewFruit"));
        objects.Add("DESTROYROCK", Resources.Load("Prefabs/Particles/DestroyRock"));
        objects.Add("FISHFOOD", Resources.Load("Prefabs/Particles/Fishing/FishFoodParticle"));
        objects.Add("SMALLSPLASH", Resources.Load("Prefabs/Particles/Fishing/SmallSplash"));
        objects.Add("BOBBERRINGS", Resources.Load("Prefabs/Particles/Fishing/BobberRings"));
        objects.Add("FISHSPLASH", Resources.Load("Prefabs/Particles/Fishing/FishSplash"));
        objects.Add("SPARKLEBURST", Resources.Load("Prefabs/Particles/SparkleBurst"));
        objects.Add("BLOSSOMTREELEAFS", Resources.Load("Prefabs/Particles/Leafs/BlossomLeafs"));
        objects.Add("MAPLETREELEAFS", Resources.Load("Prefabs/Particles/Leafs/MapleLeafs"));
        objects.Add("OAKTREELEAFS", Resources.Load("Prefabs/Particles/Leafs/OakLeafs"));
        objects.Add("PALMTREELEAFS", Resources.Load("Prefabs/Particles/Leafs/PalmLeafs"));
        objects.Add("PINETREELEAFS", Resources.Load("Prefabs/Particles/Leafs/PineLeafs"));
        objects.Add("EMOTION_ANGRY", Resources.Load("Prefabs/Particles/Emotions/AngryParticle"));
        objects.Add("EMOTION_BORED", Resources.Load("Prefabs/Particles/Emotions/BoredParticle"));
        objects.Add("EMOTION_CURIOUS", Resources.Load("Prefabs/Particles/Emotions/CuriousParticle"));
        objects.Add("EMOTION_HAPPY", Resources.Load("Prefabs/Particles/Emotions/HappyParticle"));
        objects.Add("EMOTION_PROUD", Resources.Load("Prefabs/Particles/Emotions/ProudParticle"));
        objects.Add("EMOTION_SAD", Resources.Load("Prefabs/Particles/Emotions/SadParticle"));
        objects.Add("EMOTION_SCARED", Resources.Load("Prefabs/Particles/Emotions/ScaredParticle"));
        objects.Add("EMOTION_SLEEPY", Resources.Load("Prefabs/Particles/Emotions/SleepyParticle"));
        objects.Add("EMOTION_STUBBORN", Resources.Load("Prefabs/Particles/Emotions/StubbornParticle"));
        objects.Add("UI_SPARKLE", Resources.Load("Prefabs/Particles/UISparkle"));
        objects.Add("UI_BURST", Resources.Load("Prefabs/Particles/UIBurst"));
        // Animations
        objects.Add("ANIMATE_OBJECT", Resources.Load("Prefabs/Animation/AnimateObject"));
        // Items
        objectPaths.Add("GLOVE_SEAWEED_LEFT", "Prefabs/Objects/Items/SeaweedGloveL");
        objectPaths.Add("GLOVE_SEAWEED_RIGHT", "Prefabs/Objects/Items/SeaweedGloveR");
    }

    /// <summary>
    /// x and y are grid cells and layer picks the world. An id that GetGameObject cannot resolve
    /// passes null to Object.Instantiate, which throws.
    /// </summary>
    public static Transform CreateObject(string id, int x, int y, int rotation, int layer, bool isSolid = false, bool removeFromDictionary = false)
    {
        // Instance
        Transform instance = (Object.Instantiate(GetGameObject(id)) as GameObject).transform;

        if (removeFromDictionary)
        {
            // Marked ids are dropped from the cache by Clear, so the next GetObject reloads them
            // only if a path is still registered. Ids that came from objectPaths keep their path,
            // so after Clear they load again on the next request.
            objectsToRemove.SafelyAdd(id);
        }
        // Position
        instance.position = new Vector3(x, GridData.GetHeight(x, y, layer), y) + Constants.WORLD_OFFSET_VECTOR * layer;
        // Only the y axis turns, so rotation is a yaw in degrees.
        instance.eulerAngles = new Vector3(0f, rotation, 0);
        // For example, PIER placed at cell 4, 7 is named "PIER [4, 7]".
        instance.name = id + " [" + x + ", " + y + "]";

        // Parent
        instance.parent = Manager<GameManager>.Instance.WorldSystem.GetWorld3DFromLayer(layer).ObjectHolder;

        // Solid object
        if (isSolid)
        {
            // Solid objects are recorded in the tile grid of the world that matches layer.
            WorldData worldData = Manager<GameManager>.Instance.WorldSystem.GetWorldDataFromLayer(layer);
            // Tile data is created only when the cell has none yet.
            if (worldData.ObjectTileDataLayer[x, y] == null)
                worldData.ObjectTileDataLayer[x, y] = new ObjectTileData();
            // Overwrites any GridObject already stored for this cell.
            worldData.ObjectTileDataLayer[x, y].GridObject = instance.gameObject;
        }

        // Hide it!
        Manager<GameManager>.Instance.CameraSystem.GameCameraHider.AddObject(instance);

        return instance;
    }
    public static void LoadInteriors()
    {
        // The texture path is built from the enum name, so renaming World3D.Worlds.World changes
        // the folder it loads from.
        exteriorMap = new WorldMap(World3D.Worlds.World, Resources.Load("Textures/Worlds/" + World3D.Worlds.World.ToString() + "/terrainmap") as Texture2D);

        // Has one slot per enum value minus one. Slot i holds value i + 1, so enum value 0 gets no
        // slot. Only slots 0 and 12 load a terrainmap, and the rest keep a null Map.
        interiorMaps = new WorldMap[System.Enum.GetValues(typeof(World3D.Worlds)).Length - 1];

        // Resolve the border textures for each of the interiors too
        for (int i = 0; i < interiorMaps.Length; i++)
        {
            // Only the second and second to last interiors need their terrain map
            interiorMaps[i] = new WorldMap((World3D.Worlds)i + 1, i == 0 || i == 12 ? Resources.Load("Textures/Worlds/Interiors/" + ((World3D.Worlds)i + 1).ToString() + "/terrainmap") as Texture2D : null);
        }
    }

    /// <summary>
    /// An empty or unknown id logs an error and returns null without instantiating anything.
    /// </summary>
    public static GameObject CreateParticle(string id, Transform parent, Vector3 localPosition, ParticleHandler.ParticleMode mode = ParticleHandler.ParticleMode.Active, float duration = 0, float enableAfter = 0)
    {
        if (string.IsNullOrEmpty(id) || !HasObject(id))
        {
            Debug.LogError("Particle with ID '" + id + "' not found.");
            return null;
        }
        // A registered path whose asset failed to load still gets through HasObject, so a null
        // prefab can reach the overload below.
        return CreateParticle((GetObject(id) as GameObject), parent, localPosition, mode, duration, enableAfter);
    }
    public static GameObject CreateParticle(GameObject prefab, Transform parent, Vector3 localPosition, ParticleHandler.ParticleMode mode = ParticleHandler.ParticleMode.Active, float duration = 0, float enableAfter = 0)
    {
        // The theme-resolved variant is cloned, but the name and position offset below come from
        // the prefab argument itself.
        GameObject particle = Object.Instantiate(GetGameObject(prefab)) as GameObject;

        particle.transform.parent = parent;
        // The prefab's own stored position is added as an offset. A prefab at (0, 1, 0) with
        // localPosition (2, 0, 0) ends up at local (2, 1, 0).
        particle.transform.localPosition = localPosition + prefab.transform.position;
        particle.name = prefab.name;

        // ParticleHandler is added at runtime and gets the mode, duration and start delay passed
        // in here.
        particle.AddComponent<ParticleHandler>().Init(mode, duration, enableAfter);

        return particle;
    }

    /// <summary>
    /// Every call clones the shared quad and swaps in the given mesh. id only sets the name and is
    /// not looked up in any table.
    /// </summary>
    public static GameObject InitObject(string id, Vector3 position, Mesh mesh, Material material)
    {
        GameObject instance = Object.Instantiate(quad) as GameObject;
        instance.transform.position = position;
        instance.GetComponent<MeshFilter>().mesh = mesh;
        // Setting sharedMaterial keeps one material shared across instances, unlike
        // Renderer.material, which would make a copy for each renderer.
        instance.GetComponent<Renderer>().sharedMaterial = material;
        instance.name = id;
        return instance;
    }
    public static GameObject GetGameObject(string id)
    {
        // Returns null when the id is unknown.
        return HasObject(id) ? GetGameObject(GetObject(id) as GameObject) : null;
    }
    public static GameObject GetGameObject(GameObject gameObject)
    {
        // Every clone made in this class goes through this step, so ThemeEventManager decides
        // which prefab variant is used.
        return Manager<ThemeEventManager>.Instance.GetGameObject(gameObject);
    }

    // Namely used with AnimateObject
    private static Transform poolHolder;
    public static Transform PoolHolder { get { return poolHolder; } }
    public static List<AnimateObject> AnimationPool { get { return animationPool; } }
    /// <summary>
    /// LoadAll passes 10 and 1, which gives ten inactive AnimateObjects and one inactive holder
    /// under a new PoolHolder root. Calling it again makes another root and points poolHolder at
    /// it.
    /// </summary>
    private static void FillPool(int animationCount, int holderCount)
    {
        poolHolder = new GameObject("PoolHolder").transform;

        for (int i = 0; i < animationCount; i++)
        {
            animationPool.Add((GameObject.Instantiate(GetGameObject("ANIMATE_OBJECT")) as GameObject).GetComponent<AnimateObject>());
            animationPool.Last().CachedTransform.parent = poolHolder;
            animationPool.Last().name = "ANIMATION";
            animationPool.Last().gameObject.SetActive(false);
        }
        for (int i = 0; i < holderCount; i++)
        {
            holderPool.Add(new GameObject("HOLDER"));
            holderPool.Last().transform.parent = poolHolder;
            // Resets scale to exactly one relative to the pool root.
            holderPool.Last().transform.localScale = new Vector3(1f, 1f, 1f);
            holderPool.Last().SetActive(false);
        }
    }
    /// <summary>
    /// Takes the first pooled holder, turns it on, renames it and removes it from the pool. It
    /// stays parented under PoolHolder. The pool only refills through FillPool, so after LoadAll's
    /// single holder is taken, each call builds a new parentless GameObject.
    /// </summary>
    public static GameObject GetHolderObject(string name)
    {
        GameObject gameObject = null;
        if (holderPool.IsFilled())
        {
            gameObject = holderPool[0];
            gameObject.SetActive(true);
            gameObject.name = name;
            holderPool.RemoveAt(0);
        }
        else
        {
            gameObject = new GameObject(name);
        }
        return gameObject;
    }
    /// <summary>
    /// Takes from the front of the pool when it has entries. AnimationPool is public, so other code
    /// can add entries back.
    /// </summary>
    private static AnimateObject GetAnimationObject()
    {
        AnimateObject animationObject = null;
        if (animationPool.IsFilled())
        {
            animationObject = animationPool[0];
            animationObject.gameObject.SetActive(true);
            animationPool.RemoveAt(0);
        }
        else
        {
            // The fallback clone is not parented to PoolHolder and keeps its cloned name instead
            // of "ANIMATION".
            animationObject = (GameObject.Instantiate(GetGameObject("ANIMATE_OBJECT")) as GameObject).GetComponent<AnimateObject>();
        }
        return animationObject;
    }
    /// <summary>
    /// Fetches a pooled or new AnimateObject, then passes every argument to its Init for a single
    /// named animation.
    /// </summary>
    public static AnimateObject InitAnimation(string animation, AnimateObject.AnimationMode mode, GameObject animationChild, Vector3 position, float enableAfter = 0, Item item = null)
    {
        AnimateObject animationObject = GetAnimationObject();
        animationObject.Init(animation, mode, animationChild, position, enableAfter, item);
        return animationObject;
    }
    /// <summary>
    /// Same as the overload above but for a list of animations. Here position is optional and
    /// defaults to Vector3.zero.
    /// </summary>
    public static AnimateObject InitAnimation(string[] animations, AnimateObject.AnimationMode mode, GameObject animationChild, Vector3 position = default(Vector3), float enableAfter = 0, Item item = null)
    {
        AnimateObject animationObject = GetAnimationObject();
        animationObject.Init(animations, mode, animationChild, position, enableAfter, item);
        return animationObject;
    }
    /// <summary>
    /// Passes objects.Remove as the callback for the list's Clear extension. Removing an id that
    /// objects lacks only returns false. Ids loaded in LoadObjects have no path, so after Clear
    /// HasObject reports false for them, and CreateParticle logs an error for them.
    /// </summary>
    public static void Clear()
    {
        objectsToRemove.Clear(o => objects.Remove(o));
    }
}
