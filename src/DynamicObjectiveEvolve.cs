/*
 * Decides whether an objective to evolve plants can be offered, then builds, describes and saves
 * one. Plants qualify when they are purchasable and evolvable, and the plant system narrows them
 * to the configured categories. FilterTypeHandled or the two availability checks cache the
 * qualifying plants or categories, and CreateObjective picks from that cache when no data is
 * given. A saved objective round-trips through "Amount", "FilterType", and either "PlantID" or
 * "Type".
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DynamicObjectiveEvolve : DynamicObjective
{
	//	=================================================
	//	Private
	//	=================================================

    [SerializeField]
	private List<PlantData.Categories> categories = new List<PlantData.Categories>();
    /// <summary>
    /// Random.Range with ints excludes the upper bound. So {1, 2} gives 1, and the Category range
    /// {1, 3} gives 1 or 2.
    /// </summary>
    [SerializeField]
	private int[] specificAmountRange = new int[] { 1, 2 };
	[SerializeField]
	private int[] categoryAmountRange = new int[] { 1, 3 };

    /// <summary>
    /// Both caches are null until FilterTypeHandled or an availability check fills them.
    /// </summary>
    private List<Plant> availablePlants;
    private List<PlantData.Categories> availableCategories;

    private Predicate<Plant> match = delegate (Plant p) { return p.IsPurchasable && p.IsEvolvable; };

    //	=================================================
    //	Public
    //	=================================================

    public List<PlantData.Categories> Categories { get { return this.categories; } }
    public int CategoryCount { get { return this.categories.Count; } set { this.categories.Update(PlantData.Categories.Flower, value); } }
    public int[] SpecificAmountRange { get { return this.specificAmountRange; } set { this.specificAmountRange = value; } }
    public int[] CategoryAmountRange { get { return this.categoryAmountRange; } set { this.categoryAmountRange = value; } }
    
    /// <summary>
    /// Makes a new random draw on every read, chosen by the configured filterType, so two reads can
    /// differ.
    /// </summary>
    public int Amount
    {
        get { return (this.filterType == Objective.FilterTypes.Category ? UnityEngine.Random.Range(this.categoryAmountRange[0], this.categoryAmountRange[1]) : UnityEngine.Random.Range(this.specificAmountRange[0], this.specificAmountRange[1])); }
    }

    protected override bool IsSpecificAvailable(Hashtable data)
    {
        // Refreshed on each call and limited to the configured categories.
        this.availablePlants = Manager<GameManager>.Instance.PlantSystem.GetPlants(this.match, this.categories);

        // The "PlantID" in data must name one of the qualifying plants.
        return this.availablePlants.IsFilled() && this.availablePlants.Find(delegate(Plant i) { return i.ID == data.Get("PlantID"); }) != null;
    }

    protected override bool IsCategoryAvailable(Hashtable data)
    {
        // "Type" holds the category's integer value, as saved by GetData.
        PlantData.Categories type = (PlantData.Categories)HandleData.StringToInt(0, data.Get("Type"));

        this.availableCategories = Manager<GameManager>.Instance.PlantSystem.GetCategories(this.match, this.categories);

        // The category counts only when GetCategories returned it for the current predicate and
        // configured categories.
        return this.availableCategories.IsFilled() && this.availableCategories.Contains(type);
    }

    protected override bool FilterTypeHandled(Objective.FilterTypes _filterType)
    {
        // Uses the configured filterType rather than the argument. It also primes the cache
        // CreateObjective draws from, returning false when that cache is empty.
        switch(this.filterType)
        {
			case Objective.FilterTypes.Category:
			    return (this.availableCategories = Manager<GameManager>.Instance.PlantSystem.GetCategories(this.match, this.categories)).IsFilled();
            case Objective.FilterTypes.Specific:
                return (this.availablePlants = Manager<GameManager>.Instance.PlantSystem.GetPlants(this.match, this.categories)).IsFilled();
            default:
                return false;
        }
    }

    #region Create

    public override Objective CreateObjective(Hashtable data = null)
    {
        this.objective = base.CreateObjective(data);

        // When data is given, the saved objective is rebuilt from it. Otherwise the configured
        // filter and a random Amount apply.
        this.objective.FilterType = (Objective.FilterTypes)(data != null ? HandleData.StringToInt(0, data.Get("FilterType")) : (int)this.filterType);
		this.objective.Amount = (data != null ? HandleData.StringToInt(0, data.Get("Amount")) : this.Amount);

        switch (this.objective.FilterType)
		{
            case Objective.FilterTypes.Specific: 
                // RandomEntry picks from availablePlants, so a prior FilterTypeHandled or
                // IsSpecificAvailable call is needed.
                this.objective.ID = data != null ? data.Get("PlantID") : this.availablePlants.RandomEntry().ID; 
                break;
			case Objective.FilterTypes.Category: 
			    ((ObjectiveEvolve)this.objective).Category = (PlantData.Categories)(data != null ? HandleData.StringToInt(0, data.Get("Type")) : (int)this.availableCategories.RandomEntry()); 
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
                // The display name comes from the plant resources, keyed by the stored plant ID.
                return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.objective.ID].Component.LocalizedDisplayName;
            case Objective.FilterTypes.Category:
				return ((ObjectiveEvolve)this.objective).Category.ToString().ToLower();
			default:
                return string.Empty;
        }
	}

    public override string TargetPlural()
    {
        switch (this.objective.FilterType)
        {
            case Objective.FilterTypes.Specific:
                return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[this.objective.ID].Component.LocalizedDisplayNamePlural;
            case Objective.FilterTypes.Category:
                // A Category target is shown as the lowercased, pluralized enum name.
                return ((ObjectiveEvolve)this.objective).Category.ToString().ToLower().Pluralize();
            default:
                return string.Empty;
        }
    }

    public override Hashtable GetData()
    {
        this.saveData.Set("Amount", this.objective.Amount);
        this.saveData.Set("FilterType", (int)this.objective.FilterType);
		this.saveData.SetIf("PlantID", this.objective.ID, this.objective.FilterType == Objective.FilterTypes.Specific);
        // "PlantID" or "Type" is written only for its own filter, matching what CreateObjective
        // reads back.
        this.saveData.SetIf("Type", (int)((ObjectiveEvolve)this.objective).Category, this.objective.FilterType == Objective.FilterTypes.Category);

        return base.GetData();
    }

    #endregion
}
