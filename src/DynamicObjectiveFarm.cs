/*
 * Decides whether a farming objective can be offered, then builds, describes and saves one. It
 * needs usable ploughing equipment. Specific targets are purchasable items whose current stage is
 * farmable, cached in availableItems. Category always means seedboxes, so there is no category
 * list and no saved "Type". CreateObjective draws a Specific item from the cache when no data is
 * given, and GetData saves "Amount", "FilterType" and, for Specific, "ItemID".
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DynamicObjectiveFarm : DynamicObjective
{
//	=================================================
//	Private
//	=================================================

    [SerializeField]
	private int[] specificAmountRange = new int[] { 1, 2 };
	/// <summary>
	/// With the exclusive upper bound of Random.Range, {1, 5} yields 1 to 4 and the Specific range
	/// {1, 2} yields 1.
	/// </summary>
	[SerializeField]
	private int[] categoryAmountRange = new int[] { 1, 5 };

    private List<Item> availableItems;

    /// <summary>
    /// Admits items that can be purchased and whose current stage is farmable.
    /// </summary>
    private Predicate<Item> match = delegate (Item i) { return i.Data.IsPurchasable() && i.CurrentStage.IsFarmable; };

    //	=================================================
    //	Public
    //	=================================================

    public int[] SpecificAmountRange   { get { return this.specificAmountRange; }  set { this.specificAmountRange = value; }  }
    public int[] CategoryAmountRange   { get { return this.categoryAmountRange; }  set { this.categoryAmountRange = value; }  }

    public int Amount
    {
        // Rolled anew on each read, using the configured filterType.
        get { return (this.filterType == Objective.FilterTypes.Category ? UnityEngine.Random.Range(this.categoryAmountRange[0], this.categoryAmountRange[1]) : UnityEngine.Random.Range(this.specificAmountRange[0], this.specificAmountRange[1])); }
    }

    public override bool IsAvailable(NPC.NPCType npcType)
    {
        // Without usable ploughing equipment the offer is refused before the base checks run.
        if(!IsEquipmentUsable(ItemEquipmentData.Actions.Ploughing)) return false;

        return base.IsAvailable(npcType);
    }

    protected override bool IsSpecificAvailable(Hashtable data)
    {
        // No category list is passed, so every matching item counts.
        this.availableItems = this.GetAvailableItemIDs(this.match, null);

        return this.availableItems.IsFilled() && this.availableItems.Find(delegate(Item i) { return i.ID == data.Get("ItemID"); }) != null;
    }

    protected override bool FilterTypeHandled(Objective.FilterTypes _filterType)
    {
        // Switches on the configured filterType. Category always passes because its target is
        // fixed, while Specific refreshes availableItems for CreateObjective.
        switch(this.filterType)
        {
            case Objective.FilterTypes.Category:
                return true; // Type is always Seedbox

            case Objective.FilterTypes.Specific:
                return (this.availableItems = this.GetAvailableItemIDs(this.match, null)).IsFilled();

            default:
                return false;
        }
    }

    #region Create

    public override Objective CreateObjective(Hashtable data = null)
    {
        this.objective = base.CreateObjective(data);

        this.objective.FilterType = (Objective.FilterTypes)(data != null ? HandleData.StringToInt(0, data.Get("FilterType")) : (int)this.filterType);
		this.objective.Amount = (data != null ? HandleData.StringToInt(0, data.Get("Amount")) : this.Amount);

        // Category needs no extra field, because TargetID and TargetPlural always name Seedbox.
        switch (this.objective.FilterType)
		{
            case Objective.FilterTypes.Specific: 
                // Relies on availableItems from an earlier FilterTypeHandled or
                // IsSpecificAvailable call.
                this.objective.ID = data != null ? data.Get("ItemID") : this.GetRandomItemID(this.availableItems); 
                break;
        }

		return this.objective;
	}

	#endregion

	#region Data

	public override string TargetID()
    {
        switch (this.objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.objective.ID].Component.LocalizedDisplayName;
			case Objective.FilterTypes.Category:
				return ItemFloraData.FloraTypes.Seedbox.ToString().ToLower();
			default:
                return string.Empty;
        }
	}

    public override string TargetPlural()
    {
        switch (this.objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                // Returns an empty string when the item ID is not among the resources. TargetID
                // indexes without that check.
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects.ContainsKey(this.objective.ID) ? Manager<GameManager>.Instance.ItemSystem.Resources.Objects[this.objective.ID].Component.LocalizedDisplayNamePlural : string.Empty;
            case Objective.FilterTypes.Category:
                return ItemFloraData.FloraTypes.Seedbox.ToString().ToLower().Pluralize();
			default:
                return string.Empty;
        }
	}

    public override Hashtable GetData()
    {
        this.saveData.Set("Amount", this.objective.Amount);
        this.saveData.Set("FilterType", (int)this.objective.FilterType);
		// "ItemID" is saved only for Specific, matching what CreateObjective reads.
		this.saveData.SetIf("ItemID", this.objective.ID, this.objective.FilterType == Objective.FilterTypes.Specific);

        return base.GetData();
    }

    #endregion
}
