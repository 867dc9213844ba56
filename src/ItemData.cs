/*
 * Holds the top-level definition of an item: its type, ID, pickup property and list of stages, one
 * of which is selected. Purchase and reward checks go to the selected stage, together with the ID.
 * Type picks which of ItemSystem's collections the item lives in. Initialize guarantees at least
 * one stage, and CopyData copies the definition stage by stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemData : ItemBaseData
{
    public enum Types
    {
        Inventory,
        Outfit,
        Resource,
        Equipment,
        Invisible
    }

    [SerializeField]
    private Types type;

    [SerializeField]
    private int selectedStageIndex;

    [SerializeField]
    private string id = "ITEM_ID";

    [SerializeField]
    private Entity.Properties property = Entity.Properties.PickUp;

    [SerializeField]
    private List<ItemStageData> stages = new List<ItemStageData>();

    public Types Type
    {
        get
        {
            return this.type;
        }
        set
        {
            this.type = value;
        }
    }

    public string ID
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    public Entity.Properties Property
    {
        get
        {
            return this.property;
        }
        set
        {
            this.property = value;
        }
    }

    public List<ItemStageData> Stages
    {
        get
        {
            return this.stages;
        }
    }

    public int SelectedStageIndex
    {
        get
        {
            return this.selectedStageIndex;
        }
        set
        {
            this.selectedStageIndex = value;
        }
    }

    /// <summary>
    /// Indexes stages directly, so selectedStageIndex must lie from 0 to Stages.Count - 1.
    /// </summary>
    public ItemStageData SelectedStage
    {
        get
        {
            return this.stages[this.selectedStageIndex];
        }
    }

    public bool IsPurchasable(bool handleUpgrades = false, bool handleLevelRequired = false, bool handleSubscription = true, bool ignoreUnlocked = false)
    {
        return this.SelectedStage.IsPurchasable(this.id, handleUpgrades, handleLevelRequired, handleSubscription,
            ignoreUnlocked);
    }

    public bool IsValidDynamicReward(int maxPearlPrice = 0, int maxGemPrice = 0)
    {
        return this.SelectedStage.IsValidDynamicReward(this.id, maxPearlPrice, maxGemPrice);
    }

    /// <summary>
    /// True in three cases. A Resource counts when a "&lt;ID&gt;_SEEDBOX" resource exists and is
    /// purchasable; example: ID "X" looks up "X_SEEDBOX". An Inventory item counts when its
    /// selected stage is Garbage. An Inventory or Outfit item counts when it is purchasable itself.
    /// </summary>
    public bool IsCollectable
    {
        get
        {
            // The "type <= Outfit" test depends on enum order: it covers Inventory and Outfit only
            // while those stay first in Types.
            return (this.type == Types.Resource &&
                    Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.ID + "_SEEDBOX")
                    && Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.ID + "_SEEDBOX"].Component
                        .Data.IsPurchasable(false, true, true, false)) ||
                   (this.type == Types.Inventory && this.SelectedStage.InformationData.Category ==
                    ItemInformationData.Categories.Garbage) ||
                   (this.type <= Types.Outfit && this.IsPurchasable(false, true, true, false));
        }
    }

    /// <summary>
    /// Each type maps to one ItemSystem collection. A value outside the enum returns null.
    /// </summary>
    public ItemCollection Collection
    {
        get
        {
            switch (this.type)
            {
                case Types.Inventory:
                    return Manager<GameManager>.Instance.ItemSystem.Inventory;
                case Types.Outfit:
                    return Manager<GameManager>.Instance.ItemSystem.Outfits;
                case Types.Resource:
                    return Manager<GameManager>.Instance.ItemSystem.Silo;
                case Types.Equipment:
                    return Manager<GameManager>.Instance.ItemSystem.Equipment;
                case Types.Invisible:
                    return Manager<GameManager>.Instance.ItemSystem.Invisible;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Keeps SelectedStage valid at index 0 for a new definition.
    /// </summary>
    public override void Initialize()
    {
        if (this.stages.IsEmpty())
        {
            this.stages.Add(new ItemStageData());
        }
    }

    public override void Optimize()
    {
        for (var i = 0; i < this.stages.Count; i++)
        {
            this.stages[i].Optimize();
        }

        base.Optimize();
    }

    /// <summary>
    /// Copies type, ID and property, and each stage through ItemStageData.CopyData.
    /// selectedStageIndex is not copied. The loop reads originalData.Stages[i] for each index of
    /// this list, so after Update this list must not be longer than the source.
    /// </summary>
    public void CopyData(ItemData originalData)
    {
        this.type = originalData.Type;
        this.id = originalData.ID;
        this.property = originalData.Property;
        this.stages.Update(originalData.Stages.Count);
        for (var i = 0; i < this.stages.Count; i++)
        {
            this.stages[i].CopyData(originalData.Stages[i]);
        }
    }
}
