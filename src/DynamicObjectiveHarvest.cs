/*
 * Decides whether a harvest objective can be offered, then builds, describes and saves one. It
 * needs usable ploughing equipment. Specific targets are purchasable plants in the Crop category,
 * cached in availablePlants for CreateObjective, while Category always means crops. Target text
 * names the item a plant yields at its last stage, not the plant itself. Saved data holds
 * "Amount", "FilterType" and, for Specific, "PlantID".
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DynamicObjectiveHarvest : DynamicObjective
{
	//	=================================================
	//	Private
	//	=================================================

    [SerializeField]
	private int[] specificAmountRange = new int[] { 1, 2 };
	/// <summary>
	/// Random.Range excludes the upper bound, so {1, 5} gives 1 to 4 and the Specific range {1, 2}
	/// gives 1.
	/// </summary>
	[SerializeField]
	private int[] categoryAmountRange = new int[] { 1, 5 };

    private List<Plant> availablePlants;

    /// <summary>
    /// Only purchasability is tested here. The Crop restriction comes from the list the predicate
    /// is applied to.
    /// </summary>
    private Predicate<Plant> match = delegate (Plant p) { return p.IsPurchasable; };

    //	=================================================
    //	Public
    //	=================================================

    public int[] SpecificAmountRange { get { return this.specificAmountRange; } set { this.specificAmountRange = value; } }
    public int[] CategoryAmountRange { get { return this.categoryAmountRange; } set { this.categoryAmountRange = value; } }

    public int Amount
    {
        // A new draw on each read, chosen by the configured filterType.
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
        // Searches only the plants in the Crop category.
        this.availablePlants = Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Crop].FindAll(match);

        return this.availablePlants.IsFilled() && this.availablePlants.Find(delegate(Plant p) { return p.ID == data.Get("PlantID"); }) != null;
    }

    protected override bool FilterTypeHandled(Objective.FilterTypes _filterType)
    {
        // Uses the configured filterType. Category always passes, while Specific fills
        // availablePlants and returns false when it is empty.
        switch(this.filterType)
        {
            case Objective.FilterTypes.Category:
                return true; // Category is always Crop

            case Objective.FilterTypes.Specific:
                return (this.availablePlants = Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Crop].FindAll(match)).IsFilled();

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

        switch (this.objective.FilterType)
		{
            case Objective.FilterTypes.Specific: 
                // The random pick needs availablePlants from an earlier FilterTypeHandled or
                // IsSpecificAvailable call.
                this.objective.ID = data != null ? data.Get("PlantID") : this.availablePlants.RandomEntry().ID; 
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
                // Resolves the plant ID to its last stage's ResourceID, then looks that ID up
                // among the item resources. The name shown is therefore that of the harvested
                // item.
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.objective.ID].Component.LastStage.ResourceID].Component.LocalizedDisplayName;
			case Objective.FilterTypes.Category:
				return PlantData.Categories.Crop.ToString().ToLower();
			default:
                return string.Empty;
        }
	}

    public override string TargetPlural()
    {
        switch (this.objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                // Applies the same plant-to-item lookup as TargetID, but returns the plural name.
                return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.objective.ID].Component.LastStage.ResourceID].Component.LocalizedDisplayNamePlural;
            case Objective.FilterTypes.Category:
                return PlantData.Categories.Crop.ToString().ToLower().Pluralize();
            default:
                return string.Empty;
        }
	}

    public override Hashtable GetData()
    {
        this.saveData.Set("Amount", this.objective.Amount);
        this.saveData.Set("FilterType", (int)this.objective.FilterType);
		// "PlantID" is saved only for Specific, matching what CreateObjective reads.
		this.saveData.SetIf("PlantID", this.objective.ID, this.objective.FilterType == Objective.FilterTypes.Specific);

        return base.GetData();
    }

    #endregion
}
