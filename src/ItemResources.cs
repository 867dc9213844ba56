using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Path = System.IO.Path;
using Pathfinding.Serialization.JsonFx;

// This is an attempt to make this all less cluttered, by resourcing all the items first, then initializing them all together
public class ItemResources : ObjectResources<Item>
{
    // Theme => [ The items data for these themes ]
    Dictionary<ItemInformationData.Themes, List<ItemResourceData>> themeObjects = new Dictionary<ItemInformationData.Themes, List<ItemResourceData>>();
    /// <summary>
    /// Passed to each ItemResourceData, which forwards it to SetComponent.
    /// </summary>
    bool handleUnlocked = true;

    // These are for if this component is being used for the detection of assets
    Transform resourceParent;
    /// <summary>
    /// Set only outside error detection; AddObject relies on it being loaded then.
    /// </summary>
    UnityEngine.Object resourcePrefab;
    bool detectErrors;

    // Pre-using don't have to serialize info
    public ItemResources(string _path, bool _initialize = false, bool _handleUnlocked = true, bool _detectErrors = false) : base()
    {
        handleUnlocked = _handleUnlocked;
        detectErrors = _detectErrors;

        // Just collect all the info up
        if (!detectErrors)
        {
            // Normal mode clones each item onto this prefab under a shared parent, so the source
            // assets are left untouched.
            resourcePrefab = Resources.Load("Prefabs/Resources/ItemResource");

            // Setup our parent
            resourceParent = new GameObject("Resources/Items").transform;
        }

        // Setup
        path = _path;
        objects = new Dictionary<string, ObjectResourceData<Item>>();
        if (_initialize)
        {
            Initialize();
        }
    }
    public Dictionary<ItemInformationData.Themes, List<ItemResourceData>> ThemeObjects { get { return themeObjects; } }
    public Item GetItem(string id)
    {
        return objects.ContainsKey(id) ? objects[id].Component : null;
    }
    
    // Get event item data
    public List<string> GetThemeEventItems(ItemInformationData.Themes theme, bool purchasableRequired = false)
    {
        List<string> items = new List<string>();

        if (purchasableRequired)
        {
            // Throws KeyNotFoundException for a theme that has no items.
            themeObjects[theme].HandleAction(o => o.Component.CurrentStage.Purchasable, o => items.Add(o.Component.ID));
        }
        else
        {
            themeObjects[theme].HandleAction(o => items.Add(o.Component.ID));
        }
        
        return items;
    }
    public override void AddObject(UnityEngine.Object _object)
    {
        ItemResourceData data;

        // Create a game object
        if (!detectErrors)
        {
            // Item data is copied onto a fresh instance so edits never touch the loaded asset.
            GameObject resourceObj = UnityEngine.Object.Instantiate(resourcePrefab) as GameObject;

            // Parent!
            resourceObj.transform.parent = resourceParent;

            // Copy data
            resourceObj.GetComponent<Item>().CopyData((_object as GameObject).GetComponent<Item>());
            
            // Shouldn't need to worry about anything already being there
            // Add it!
            data = new ItemResourceData(resourceObj, this, handleUnlocked);
        }
        else
        {
            // Void it, and nothing happens because the information is all there
            data = new ItemResourceData(_object as GameObject, this, handleUnlocked);
        }

        // Add to the theme dictionary (world/theme versioning)
        if (!themeObjects.ContainsKey(data.Component.CurrentStage.InformationData.Theme))
            themeObjects.Add(data.Component.CurrentStage.InformationData.Theme, new List<ItemResourceData>() { data });
        else
            themeObjects[data.Component.CurrentStage.InformationData.Theme].Add(data);
    }

    public void UnlockTheme(ItemInformationData.Themes theme)
    {
    }
}
