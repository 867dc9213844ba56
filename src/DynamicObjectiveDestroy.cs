/*
 * Builds objectives to destroy one specific plant, or any member of an entity or plant category,
 * and offers them only when both cleaning and damaging equipment are usable. FilterTypeHandled
 * fills the caches for the configured filterType. Specific gets the available plants; Category
 * gets the available entity and plant categories and the types that still have any.
 * CreateObjective without saved data picks a type, target and amount from those caches, so the
 * check has to run first. With data, it restores the same fields from the keys GetData writes.
 * Each available dictionary maps a target to a number that fresh objectives use as their least
 * Amount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DynamicObjectiveDestroy : DynamicObjective
{
	#region Variables

	/// <summary>
	/// An empty list allows every type in FilterTypeHandled.
	/// </summary>
	[SerializeField] private List<Entity.Types> possibleTypes = new List<Entity.Types>{Entity.Types.Entity,Entity.Types.Plant};
	[SerializeField] private List<Entity.Categories> entityCategories = new List<Entity.Categories>{Entity.Categories.Rock,Entity.Categories.Cobweb};
	[SerializeField] private List<PlantData.Categories> plantCategories = new List<PlantData.Categories>{};
	[SerializeField] private int[] specificAmountRange = new int[]{1,2};
	[SerializeField] private int[] categoryAmountRange = new int[]{1,3};
	private Dictionary<Entity.Categories, int> availableEntityCategories;
	/// <summary>
	/// Maps plant ID to the number used as the floor for a fresh Specific objective's Amount.
	/// </summary>
	private Dictionary<string, int> availablePlants = new Dictionary<string, int>();
	private Dictionary<PlantData.Categories, int> availablePlantCategories;
	/// <summary>
	/// Types that still have at least one available category; CreateObjective picks the Category
	/// type from this list.
	/// </summary>
	private List<Entity.Types> availableTypes = new List<Entity.Types>();

	#endregion

	#region Public Methods

	public List<Entity.Types> PossibleTypes { get { return possibleTypes; } }
	public int PossibleTypesCount { get { return possibleTypes.Count; } set { possibleTypes.Update(Entity.Types.Entity, value); } }

	public List<Entity.Categories> EntityCategories { get { return entityCategories; } }  
	public int EntityCategoryCount { get { return entityCategories.Count; } set { entityCategories.Update(Entity.Categories.Rock,value); } }

	public List<PlantData.Categories> PlantCategories { get { return plantCategories; } } 
	public int PlantCategoryCount { get { return plantCategories.Count; } set { plantCategories.Update(PlantData.Categories.Flower,value); } }

	public int[] SpecificAmountRange { get { return specificAmountRange; } set { specificAmountRange = value; } }
	public int[] CategoryAmountRange { get { return categoryAmountRange; } set { categoryAmountRange = value; } }

	/// <summary>
	/// Re-rolled on each read with an exclusive max, so the default {1,3} gives 1 or 2 before
	/// CreateObjective raises it.
	/// </summary>
	public int Amount { get { return filterType == Objective.FilterTypes.Category ? UnityEngine.Random.Range(categoryAmountRange[0],categoryAmountRange[1]) : UnityEngine.Random.Range(specificAmountRange[0],specificAmountRange[1]); } }

	public override bool IsAvailable(NPC.NPCType npcType) { 
		return IsEquipmentUsable(ItemEquipmentData.Actions.Cleaning) && IsEquipmentUsable(ItemEquipmentData.Actions.Damaging) ? base.IsAvailable(npcType) : false; 
	}

	protected override bool IsSpecificAvailable(Hashtable data) { 
		// Refreshes the plant cache, then checks that the saved PlantID is still among the current
		// plants.
		return (availablePlants = Manager<GameManager>.Instance.PlantSystem.GetPlants(plantCategories)).IsFilled() && availablePlants.ContainsKey(data.Get("PlantID")); 
	}

	protected override bool IsCategoryAvailable(Hashtable data) {
		// The saved Type decides which saved category key is read and which system is queried.
		Entity.Types type = (Entity.Types)HandleData.StringToInt(0,data.Get("Type"));

		switch(type) {
		case Entity.Types.Entity:
			Entity.Categories entityCategory = (Entity.Categories)HandleData.StringToInt(0,data.Get("EntityCategory"));
			return (availableEntityCategories = Manager<GameManager>.Instance.EntitySystem.GetCategories(entityCategories)).IsFilled() && availableEntityCategories.ContainsKey(entityCategory);

		case Entity.Types.Plant:
			PlantData.Categories plantCategory = (PlantData.Categories)HandleData.StringToInt(0,data.Get("PlantCategory"));
			return (availablePlantCategories = Manager<GameManager>.Instance.PlantSystem.GetCategories(plantCategories)).IsFilled() && availablePlantCategories.ContainsKey(plantCategory);
		}

		// Saved types other than Entity and Plant are never available.
		return false;
	}

	/// <summary>
	/// For Category, an empty possibleTypes means all types: each type with available categories is
	/// added to availableTypes, and any type without them is removed from it. Specific needs Plant allowed and at least one
	/// plant.
	/// </summary>
	protected override bool FilterTypeHandled(Objective.FilterTypes _filterType) {
		switch(filterType) {
		case Objective.FilterTypes.Category:
			bool allTypes = possibleTypes.IsEmpty();
			// Built as a copy, so the additions and removals below leave the serialized
			// possibleTypes untouched.
			availableTypes = new List<Entity.Types>(possibleTypes);
			if(allTypes || possibleTypes.Contains(Entity.Types.Entity)) {
				availableEntityCategories = Manager<GameManager>.Instance.EntitySystem.GetCategories(entityCategories); 
				// Types are added only when possibleTypes was empty, because an explicit list
				// already holds the types it allows.
				if(allTypes && availableEntityCategories.IsFilled()) availableTypes.Add(Entity.Types.Entity);
			} 

			if(allTypes || possibleTypes.Contains(Entity.Types.Plant)) {
				availablePlantCategories = Manager<GameManager>.Instance.PlantSystem.GetCategories(plantCategories); 
				if(allTypes && availablePlantCategories.IsFilled()) availableTypes.Add(Entity.Types.Plant);
			} 

			// Removing types with nothing available keeps availableTypes.RandomEntry in
			// CreateObjective from picking an empty type.
			if(availableEntityCategories.IsEmpty()) availableTypes.SafelyRemove(Entity.Types.Entity);
			if(availablePlantCategories.IsEmpty()) availableTypes.SafelyRemove(Entity.Types.Plant);

			// With possibleTypes empty, rocks available and no plant categories, availableTypes
			// ends as {Entity} and this returns true.
			return availableEntityCategories.IsFilled() || availablePlantCategories.IsFilled();

		case Objective.FilterTypes.Specific:
			// The plant cache filled here is where CreateObjective draws a fresh PlantID from.
			return (possibleTypes.IsEmpty() || possibleTypes.Contains(Entity.Types.Plant)) && (availablePlants = Manager<GameManager>.Instance.PlantSystem.GetPlants(plantCategories)).IsFilled();
		}

		return false;
	}

	public override Objective CreateObjective(Hashtable data = null) {
		objective = base.CreateObjective(data);
		objective.FilterType = data != null ? (Objective.FilterTypes)HandleData.StringToInt(0,data.Get("FilterType")) : filterType;
		((ObjectiveDestroy)objective).Type = data != null ? (Entity.Types)HandleData.StringToInt(0,data.Get("Type")) : filterType == Objective.FilterTypes.Specific ? Entity.Types.Plant : availableTypes.RandomEntry();
		// Amount is rolled before the target is chosen, then raised below for fresh objectives.
		objective.Amount = data != null ? HandleData.StringToInt(0,data.Get("Amount")) : Amount;

		switch(objective.FilterType) {
		
		case Objective.FilterTypes.Specific:
			objective.ID = data != null ? data.Get("PlantID") : new List<string>(availablePlants.Keys).RandomEntry();
			// A roll of 1, with the chosen plant mapped to 4, gives an Amount of 4; restored
			// objectives keep their saved Amount unchanged.
			if(data == null) objective.Amount = Mathf.Max(objective.Amount,availablePlants[objective.ID]);
			break;

		case Objective.FilterTypes.Category:
			// Any Type other than Entity falls to the plant-category branch.
			if(((ObjectiveDestroy)objective).Type == Entity.Types.Entity) {
				((ObjectiveDestroy)objective).EntityCategory = data != null ? (Entity.Categories)HandleData.StringToInt(0,data.Get("EntityCategory")) : new List<Entity.Categories>(availableEntityCategories.Keys).RandomEntry();
				// For fresh objectives the category was drawn from this dictionary's keys, so its
				// mapped number becomes the floor.
				if(data == null) objective.Amount = Mathf.Max(objective.Amount,availableEntityCategories.ContainsKey(((ObjectiveDestroy)objective).EntityCategory) ? availableEntityCategories[((ObjectiveDestroy)objective).EntityCategory] : 1);
			} else { 
				((ObjectiveDestroy)objective).Category = data != null ? (PlantData.Categories)HandleData.StringToInt(0,data.Get("PlantCategory")) : new List<PlantData.Categories>(availablePlantCategories.Keys).RandomEntry();
				if(data == null) objective.Amount = Mathf.Max(objective.Amount,availablePlantCategories.ContainsKey(((ObjectiveDestroy)objective).Category) ? availablePlantCategories[((ObjectiveDestroy)objective).Category] : 1);
			}
			break;
		}

		return objective;
	}
	public override string TargetID() {
		switch(objective.FilterType) { 
		case Objective.FilterTypes.Specific: 
			return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayName;
		case Objective.FilterTypes.Category: 
			// Category targets are named by the lowercase enum name of the entity or plant
			// category, chosen by Type.
			return ((ObjectiveDestroy)objective).Type == Entity.Types.Entity ? ((ObjectiveDestroy)objective).EntityCategory.ToString().ToLower() : ((ObjectiveDestroy)objective).Category.ToString().ToLower();
		default: 
			return string.Empty;
		}
	}

	public override string TargetPlural() { 
		switch(objective.FilterType) { 
		case Objective.FilterTypes.Specific: 
			return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayNamePlural;
		case Objective.FilterTypes.Category: 
			return ((ObjectiveDestroy)objective).Type == Entity.Types.Entity ? ((ObjectiveDestroy)objective).EntityCategory.ToString().ToLower().Pluralize() : ((ObjectiveDestroy)objective).Category.ToString().ToLower().Pluralize();
		default: 
			return string.Empty;
		}
	}

	public override Hashtable GetData() {
		saveData.Set("Amount", objective.Amount);
		// Type is saved for every filter type, since CreateObjective and IsCategoryAvailable both
		// read it back.
		saveData.Set("Type", (int)((ObjectiveDestroy)objective).Type);
		saveData.Set("FilterType", (int)objective.FilterType);
		saveData.SetIf("PlantID",objective.ID,objective.FilterType == Objective.FilterTypes.Specific);
		// Only the category that matches the saved Type is written, so a restored objective reads
		// just one of these two keys.
		saveData.SetIf("PlantCategory",(int)((ObjectiveDestroy)objective).Category,objective.FilterType == Objective.FilterTypes.Category && ((ObjectiveDestroy)objective).Type == Entity.Types.Plant);
		saveData.SetIf("EntityCategory",(int)((ObjectiveDestroy)objective).EntityCategory,objective.FilterType == Objective.FilterTypes.Category && ((ObjectiveDestroy)objective).Type == Entity.Types.Entity);
		return base.GetData();
	}

	#endregion
}
