/*
 * Builds tree-cutting objectives, and offers them only when cutting equipment is usable. Each
 * objective comes either from a saved hashtable or from this object's own settings, and the
 * Specific filter picks a random tree. CreateObjective stores the result in objective, which
 * TargetID, TargetPlural and GetData read, so it has to run first. GetData writes the same keys
 * that CreateObjective reads back.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DynamicObjectiveCut : DynamicObjective
{
	#region Variables

	/// <summary>
	/// Each range is {min, max} for Unity's integer Random.Range, whose max is exclusive: {1,1}
	/// always yields 1 and {1,3} yields 1 or 2.
	/// </summary>
	[SerializeField] private int[] specificAmountRange = new int[] {1,1};
	[SerializeField] private int[] categoryAmountRange = new int[] {1,3};

	#endregion

	#region Public Methods

	public int[] SpecificAmountRange { get { return specificAmountRange; } set { specificAmountRange = value; } }
	public int[] CategoryAmountRange { get { return categoryAmountRange; } set { categoryAmountRange = value; } }

	/// <summary>
	/// Rolled again on every read, so a caller needing one stable value must read it once.
	/// </summary>
	public int Amount { get { return filterType == Objective.FilterTypes.Category ? UnityEngine.Random.Range(categoryAmountRange[0],categoryAmountRange[1]) : UnityEngine.Random.Range(specificAmountRange[0],specificAmountRange[1]); } }

	public override bool IsAvailable(NPC.NPCType npcType) { return IsEquipmentUsable(ItemEquipmentData.Actions.Cutting) ? base.IsAvailable(npcType) : false; }

	#endregion

	#region Protected Methods

	/// <summary>
	/// Every filter type is accepted and nothing is cached here, because the Specific tree is drawn
	/// inside CreateObjective itself.
	/// </summary>
	protected override bool FilterTypeHandled(Objective.FilterTypes _filterType) { 
		return true; 
	}

	#endregion

	#region Public Methods

	public override Objective CreateObjective(Hashtable data = null) {
		objective = base.CreateObjective(data);
		objective.FilterType = data != null ? (Objective.FilterTypes)HandleData.StringToInt(0,data.Get("FilterType")) : filterType;
		objective.Amount = data != null ? HandleData.StringToInt(0,data.Get("Amount")) : Amount;

		switch(objective.FilterType) {
			case Objective.FilterTypes.Specific:
				// The Category filter leaves ID unset, since its target is the whole tree
				// category.
				objective.ID = data != null ? data.Get("TreeID") : Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Tree].RandomEntry().ID;
				break;
		}

		return objective; 
	}

	protected override bool IsSpecificAvailable(Hashtable data) { 
		return Manager<GameManager>.Instance.PlantSystem.Categories[PlantData.Categories.Tree].Find(p => p.ID == data.Get("TreeID")) != null; 
	}

	public override string TargetID() {
		switch(objective.FilterType) {
		case Objective.FilterTypes.Specific: 
			return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayName;
		case Objective.FilterTypes.Category: 
			return PlantData.Categories.Tree.ToString().ToLower();
		}

		return string.Empty; 
	}

	public override string TargetPlural() { 
		switch(objective.FilterType) {
		case Objective.FilterTypes.Specific: 
			return Manager<GameManager>.Instance.PlantSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayNamePlural;
		case Objective.FilterTypes.Category: 
			return PlantData.Categories.Tree.ToString().ToLower().Pluralize();
		}

		return string.Empty; 
	}

	public override Hashtable GetData() {
		saveData.Set("Amount", objective.Amount);
		saveData.Set("FilterType", (int)objective.FilterType);
		saveData.SetIf("TreeID",objective.ID,objective.FilterType == Objective.FilterTypes.Specific);
		return base.GetData();
	}

	#endregion
}
