using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemDecorationData : ItemBaseData
{
    public enum DecorationTypes
    {
        Miscellaneous,
        Furniture,
        Lamp,
        Fence,
        Plant,
        Floor,
        Wallpaper
    }

    [SerializeField]
    private DecorationTypes decorationType;

    [SerializeField]
    private ItemFurnitureData furnitureData;

    public DecorationTypes DecorationType
    {
        get
        {
            return this.decorationType;
        }
        set
        {
            this.decorationType = value;
        }
    }

    public ItemFurnitureData FurnitureData
    {
        get
        {
            return this.furnitureData;
        }
    }

    /// <summary>
    /// Only Floor and Wallpaper are deployable.
    /// </summary>
    public bool Deployable
    {
        get
        {
            return this.decorationType == DecorationTypes.Floor || this.decorationType == DecorationTypes.Wallpaper;
        }
    }

    /// <summary>
    /// Each decoration type maps to one fixed resource ID. Furniture first asks its furniture data
    /// and falls back to the Miscellaneous pillow when that returns null. Any value without a case
    /// returns null.
    /// </summary>
    public Item GetInactiveItem
    {
        get
        {
            switch (this.decorationType)
            {
                case DecorationTypes.Fence:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem(
                        "FENCE_WOOD_MIDDLE");
                case DecorationTypes.Plant:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem(
                        "ALOE_IN_POT");
                case DecorationTypes.Furniture:
                    return this.furnitureData.GetInactiveItem
                           ?? ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem(
                               "PILLOW_JAPANESE_RED");
                case DecorationTypes.Miscellaneous:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem(
                        "PILLOW_JAPANESE_RED");
                case DecorationTypes.Lamp:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem(
                        "LAMP_FRENCH");
                case DecorationTypes.Floor:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem(
                        "FLOOR_BLUE_CHECKER");
                case DecorationTypes.Wallpaper:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem(
                        "WALLPAPER_BAMBOO");
                default:
                    return null;
            }
        }
    }
    
    /// <summary>
    /// Appends the decoration type and, for Furniture, the furniture type, so callers can build the
    /// category levels after the top category.
    /// </summary>
    public void AddCategory(List<string> list)
    {
        list.Add(this.decorationType.ToString());
        if (this.decorationType == DecorationTypes.Furniture)
        {
            list.Add(this.furnitureData.FurnitureType.ToString());
        }
    }

    /// <summary>
    /// The furniture record is passed to Optimize(ref) unless the type is Furniture. AddCategory
    /// and GetInactiveItem read it only for Furniture.
    /// </summary>
    public override void Optimize()
    {
        if (this.decorationType != DecorationTypes.Furniture)
        {
            this.Optimize(ref this.furnitureData);
        }

        base.Optimize();
    }

    public ItemDecorationData()
    {
    }

    /// <summary>
    /// Deep-copies furniture data only for the Furniture type; other types leave furnitureData
    /// unassigned here.
    /// </summary>
    public ItemDecorationData(ItemDecorationData originalData)
    {
        this.decorationType = originalData.DecorationType;
        if (this.decorationType == DecorationTypes.Furniture)
        {
            this.furnitureData = new ItemFurnitureData(originalData.FurnitureData);
        }
    }
}
