using System;
using UnityEngine;

[Serializable]
public class ItemConsumptionData : ItemBaseData
{
    public enum ConsumptionTypes
    {
        Miscellaneous,
        FishFood,
        PuzzlePiece,
        Fruit
    }

    [SerializeField]
    private ConsumptionTypes consumptionType;

    [SerializeField]
    private ItemFishFoodData fishFoodData;

    public ConsumptionTypes ConsumptionType
    {
        get
        {
            return this.consumptionType;
        }
        set
        {
            this.consumptionType = value;
        }
    }

    public ItemFishFoodData FishFoodData
    {
        get
        {
            return this.fishFoodData;
        }
    }

    /// <summary>
    /// True only for Fruit.
    /// </summary>
    public bool Growable
    {
        get
        {
            return this.consumptionType == ConsumptionTypes.Fruit;
        }
    }

    /// <summary>
    /// FishFood and Fruit map to fixed resource IDs. Every other type returns null.
    /// </summary>
    public Item GetInactiveItem
    {
        get
        {
            switch (this.consumptionType)
            {
                case ConsumptionTypes.FishFood:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem("FISH_FOOD_BASIC");
                case ConsumptionTypes.Fruit:
                    return ((ItemResources)Manager<GameManager>.Instance.ItemSystem.Resources).GetItem("PEACH");
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// The fish-food record is passed to Optimize(ref) unless the type is FishFood. Afterwards,
    /// FishFoodData should only be relied on for FishFood items.
    /// </summary>
    public override void Optimize()
    {
        if (this.consumptionType != ConsumptionTypes.FishFood)
        {
            this.Optimize(ref this.fishFoodData);
        }

        base.Optimize();
    }

    public ItemConsumptionData()
    {
    }

    /// <summary>
    /// Deep-copies fish-food data only for the FishFood type; otherwise fishFoodData is not
    /// assigned here.
    /// </summary>
    public ItemConsumptionData(ItemConsumptionData originalData)
    {
        this.consumptionType = originalData.ConsumptionType;
        if (this.consumptionType == ConsumptionTypes.FishFood)
        {
            this.fishFoodData = new ItemFishFoodData(originalData.FishFoodData);
        }
    }
}
