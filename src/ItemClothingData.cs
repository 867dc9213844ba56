/*
 * Holds an outfit item's clothing type. It maps that type to a fixed resource item, looked up by
 * ID, that stands in as the inactive item.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemClothingData : ItemBaseData
{
    public enum ClothingTypes
    {
        Shirt,
        Dress
    }

    [SerializeField]
    private ClothingTypes clothingType;

    public ClothingTypes ClothingType
    {
        get
        {
            return this.clothingType;
        }
        set
        {
            this.clothingType = value;
        }
    }

    /// <summary>
    /// Each clothing type maps to one fixed resource ID through ItemResources.GetItem. Any value
    /// without a case returns null.
    /// </summary>
    public Item GetInactiveItem
    {
        get
        {
            switch (this.clothingType)
            {
                case ClothingTypes.Shirt:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem("CLOTHING_M_WHITEFLOWERSAZURE");
                case ClothingTypes.Dress:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem("CLOTHING_F_LADYEVENINGDRESS");
                default:
                    return null;
            }
        }
    }

    public ItemClothingData()
    {
    }

    /// <summary>
    /// Copies only the clothing type, the one field this class declares.
    /// </summary>
    public ItemClothingData(ItemClothingData originalData)
    {
        this.clothingType = originalData.ClothingType;
    }
}
