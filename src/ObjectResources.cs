/*
 * Wraps loaded prefabs so their entity component, mesh, materials and main texture can be read,
 * and keeps a dictionary of these wrappers keyed by the entity's ID. ObjectResources.Initialize
 * walks the resource manager's path entries that match its own path, loads each prefab through
 * Unity's Resources API and hands it to AddObject, which wraps it in an ObjectResourceData and
 * files it under Component.ID. The Get methods fall back to the wrapped prefab when given null,
 * and the Load methods copy their result onto a supplied MeshFilter, Renderer or Material as
 * shared assets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectResourceData<T> where T : Entity
{
    protected GameObject gameObject;

    protected T component;

    /// <summary>
    /// With handle false nothing is stored, so gameObject stays null until a subclass sets it; with
    /// true the T component is read at once.
    /// </summary>
    public ObjectResourceData(GameObject _gameObject, bool handle = true)
    {
        if (handle)
        {
            gameObject = _gameObject;
            SetComponent(null);
        }
    }

    public GameObject ComponentResource
    {
        get{ return GetComponentResource(); }
    }

    public GameObject Resource
    {
        get{ return GetResource(); }
    }

    protected virtual GameObject GetResource()
    {
        return gameObject;
    }

    protected virtual GameObject GetComponentResource()
    {
        return GetResource();
    }

    public string Path
    {
        get{ return GetPath(); }
    }

    protected virtual string GetPath()
    {
        return string.Empty;
    }

    public T Component
    {
        get
        {
            // The cached component is re-read whenever it is null, for example after Clear or when
            // the prefab has no T, this time passing handleUnlocked as false.
            if (component == null)
            {
                SetComponent(null, false);
            }

            return component;
        }
        set{ component = value; }
    }

    public void LoadMesh(MeshFilter meshFilter)
    {
        meshFilter.sharedMesh = GetMesh(Resource);
    }

    public virtual Mesh GetMesh(GameObject gameObject = null)
    {
        if (gameObject == null)
        {
            gameObject = Resource;
        }
        MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
        return meshFilter != null ? meshFilter.sharedMesh : null;
    }

    public void LoadMaterials(Renderer renderer, bool hidden = false)
    {
        renderer.sharedMaterials = GetMaterials(Resource, hidden);
    }

    /// <summary>
    /// The root renderer's materials are collected first; only if that yields none are the direct
    /// children scanned in order, stopping once IsFilled reports true, so a root with materials
    /// hides every child material.
    /// </summary>
    public Material[] GetMaterials(GameObject gameObject = null, bool hidden = false)
    {
        if (gameObject == null)
        {
            gameObject = Resource;
        }
        List<Material> materials = new List<Material>();
        AddMaterials(materials, gameObject.GetComponent<Renderer>(), hidden);
        if (materials.IsEmpty())
        {
            foreach (Transform child in gameObject.transform)
            {
                AddMaterials(materials, child.GetComponent<Renderer>(), hidden);
                if (materials.IsFilled())
                {
                	break;
                }
            }
        }
        return materials.ToArray();
    }

    public void LoadMaterial(Renderer renderer)
    {
        renderer.sharedMaterial = GetMaterial(Resource);
    }

    public Material GetMaterial(GameObject gameObject = null)
    {
        if (gameObject == null)
        {
            gameObject = Resource;
        }
        // Runs the same search as GetMaterials with hidden false and takes its first entry.
        Material[] materials = GetMaterials(gameObject);
        return materials.First();
    }

    public void LoadTexture(Material material)
    {
        material.mainTexture = GetTexture(Resource);
    }

    public Texture GetTexture(GameObject gameObject = null)
    {
        if (gameObject == null)
        {
            gameObject = Resource;
        }
        // The texture comes from the first material that GetMaterial finds, or null when that
        // material is null.
        Material material = GetMaterial(gameObject);
        return material != null ? material.mainTexture : null;
    }

    private void AddMaterials(List<Material> materials, Renderer renderer, bool hidden = false)
    {
        if (renderer == null)
        {
            return;
        }

        for (int i = 0; i < renderer.sharedMaterials.Length; i++)
        {
            // Null slots and any material whose name contains "shadow" are skipped; with hidden
            // true each kept slot becomes the shared BLACK material, so the count still matches
            // the kept slots.
            if (renderer.sharedMaterials[i] != null && !renderer.sharedMaterials[i].name.Contains("shadow"))
            {
                materials.Add(hidden ? GameResources.Materials["BLACK"] : renderer.sharedMaterials[i]);
            }
        }
    }

    /**
     * Shortcut to get the component called T of this ObjectResourceData ( Ex : ObjectResourceData<Building> )
     */
    public virtual void SetComponent(ItemResources resources = null, bool handleUnlocked = true)
    {
        // The base version ignores both parameters and just reads T from the stored GameObject;
        // overrides receive them.
        component = gameObject.GetComponent(typeof(T)) as T;
    }

    public virtual void Clear()
    {
        // After Clear, a read of Component tries to fetch the component again.
        gameObject = null;
        component = null;
    }
}

public class ObjectResources<T> where T : Entity
{
    protected string path = string.Empty;

    // Dictionary containing all the ObjectResourceData instances
    protected Dictionary<string, ObjectResourceData<T>> objects = new Dictionary<string, ObjectResourceData<T>>();

    public ObjectResources() {}

    public ObjectResources(string _path, bool _initialize = false)
    {
        path = _path;
        objects = new Dictionary<string, ObjectResourceData<T>>();

        if (_initialize)
        {
            Initialize();
        }
    }

    public Dictionary<string, ObjectResourceData<T>> Objects
    {
        get{ return objects; }
    }

    public virtual void Initialize()
    {
        foreach (ResourcePathEntry entry in Manager<ResourceManager>.Instance.ResourcesPathEntries)
        {
            if (entry.Path != path)
            {
                continue;
            }

            // The Items path ignores the entry's own path list and instead loads every GameObject
            // under Prefabs/ItemData.
            if (path == "Items")
            {
                GameObject[] objs = Resources.LoadAll<GameObject>("Prefabs/ItemData");
                foreach (GameObject obj in objs)
                {
                    AddObject(obj);
                }
                continue;
            }

            foreach (string _path in entry.ResourcesPaths)
            {
                // A failed load is logged with the group path and skipped, so one missing asset
                // does not stop the rest.
                UnityEngine.Object obj = Resources.Load(_path);
                if (obj != null)
                {
                    AddObject(obj);
                }
                else
                {
                    Debug.LogError("[" + path + "] Loading ERROR object: " + _path);
                }
            }
        }
    }

    public virtual void AddObject(UnityEngine.Object _object)   
    {
        // The cast expects every loaded asset to be a GameObject, and Dictionary.Add throws if two
        // prefabs share a component ID.
        ObjectResourceData<T> objectResources = new ObjectResourceData<T>((GameObject)_object);
        objects.Add(objectResources.Component.ID, objectResources);
    }

    public virtual void RemoveObject(string id)  
    {
        // An unknown id is ignored; a known one has its wrapper's references released before it is
        // dropped.
        if (objects.ContainsKey(id))
        {
            objects[id].Clear();
            objects.Remove(id);
        }
    }
}
