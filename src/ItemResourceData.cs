using UnityEngine;
using System;
using System.Collections.Generic;
using Path = System.IO.Path;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ItemResourceData : ObjectResourceData<Item>
{
    public ItemResourceData(GameObject _gameObject, ItemResources _resources, bool _handleUnlocked) : base(_gameObject, false)
    {
        gameObject = _gameObject;
        SetComponent(_resources, _handleUnlocked);
    }
    protected override GameObject GetResource()
    {
        // With a component, the prefab loads from AssetPath/name, e.g. "Items/Food" and "Apple"
        // give "Items/Food/Apple"; otherwise it falls back to Path.
        GameObject resource = (component != null ? Resources.Load(string.Format("{0}/{1}", component.AssetPath, component.name)) as GameObject : GetComponentResource());
        return resource;
    }
    protected override GameObject GetComponentResource()
    {
        GameObject resource = Resources.Load(Path) as GameObject;
        return resource;
    }
    protected override string GetPath()
    {
        return component.FilePath;
    }
    // Optimize the character data, so we don't keep checking for unlocked changes
    // Also add this item to all the systems that'll have it
    public void Initialize()
    {
        // Only in play mode and only for available items; editor or unavailable items are never
        // registered with the museum, quests, stores, inventory or levels.
        if (Application.isPlaying && component.CurrentStage.InformationData.IsAvailable)
        {
            // 1 time save
            component.Data.Optimize();

            // Add it to different systems that need this item
            List<string> categories = new List<string>(component.CurrentStage.GetCategories());

            // Museum system isn't going to change, but this needs to be initialized ASAP
            Manager<GameManager>.Instance.MuseumSystem.Add(component);
            // Add it to the quest manager data
            Manager<QuestManager>.Instance.AddDynamicItem(component, new List<string>(categories));

            // Add it to every universal store full of all this
            Manager<StoreManager>.Instance.AddItem(component, new List<string>(categories));

            // Only catalogue or outfits
            if (component.Data.Type == ItemData.Types.Outfit)
            {
                ((StoreTab<CatalogueBadge>)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.OutfitTab]).AddItem(component);
            }
            else
            {
                ((StoreTab<CatalogueBadge>)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.CatalogueTab]).AddItem(component);
            }

            // LevelRequired is 1-based; level 1 maps to index 0, so a value of 0 would index out
            // of range.
            Manager<LevelManager>.Instance.data[component.CurrentStage.InformationData.LevelRequired - 1].Unlocks.Add(component);
        }
    }
    public override void SetComponent(ItemResources resources = null, bool handleUnlocked = true)
    {
        base.SetComponent(resources, handleUnlocked);
        
        if (resources == null)
        {
            // With no resources passed, the item system's shared resources are used.
            resources = (ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources;
        }
        // The first registration for an ID wins; later duplicates are not stored but still run
        // Initialize.
        if (!resources.Objects.ContainsKey(component.ID))
            resources.Objects.Add(component.ID, this);
        component.IsResourceComponent = true;

        component.Item = component;

        // Runs after registration, so every SetComponent call attempts the system registration
        // again.
        Initialize();
    }
    public override Mesh GetMesh(GameObject gameObject = null)
    {
        if (gameObject == null)
        {
            gameObject = this.gameObject;
        }
        // An inventory override swaps in a custom mesh instead of the object's own.
        return Component.CurrentStage.InventoryData.TransformData.OverrideObject ? Component.CurrentStage.InventoryData.TransformData.CustomObject : base.GetMesh(gameObject);
    }
}
