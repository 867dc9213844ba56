/*
 * Builds delivery objectives in which an item, found through the configured categories, is taken
 * to another reachable NPC. IsAvailable caches the candidate NPCs and items, and CreateObjective
 * draws from them when no saved data is given. With data, the item ID and target NPC type come
 * from the hashtable, under the same keys GetData writes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DynamicObjectiveDeliver : DynamicObjective
{
	#region Variables

	[SerializeField] private List<ItemCategoryData> categories = new List<ItemCategoryData>();
	private List<NPC> availableNPCs;
	private List<Item> availableItems;

	#endregion

	#region Public Methods

	public List<ItemCategoryData> Categories { get { return categories; } }  
	public int CategoryCount { get { return categories.Count; } set { categories.Update(value); } }

	#endregion

	#region Public Methods

	public override bool IsAvailable(NPC.NPCType npcType) { 
		// Excludes NPCs of the requesting type, so a freshly built objective never targets its own
		// giver.
		return (availableNPCs = new List<NPC>(Manager<GameManager>.Instance.NPCs.Values).FindAll(n => n.npcType != npcType && n.IsReachable)).IsFilled() && (availableItems = GetAvailableItemIDs(null,categories)).IsFilled();
	}

	protected override bool IsSpecificAvailable(Hashtable data) {
		// Unlike IsAvailable, any reachable NPC counts here, including one of the giver's type.
		availableNPCs = new List<NPC>(Manager<GameManager>.Instance.NPCs.Values).FindAll(n => n.IsReachable);
		availableItems = GetAvailableItemIDs(null,categories);
		return availableItems.IsFilled() && availableItems.Find(i => i.ID == data.Get("DeliverID")) != null && availableNPCs.IsFilled() && availableNPCs.Find(n => (int)n.npcType == HandleData.StringToInt(0,data.Get("Target"))) != null;
	}

	public override Objective CreateObjective(Hashtable data = null) {
		objective = base.CreateObjective(data);
		objective.ID = data != null ? data.Get("DeliverID") : GetRandomItemID(availableItems);
		((ObjectiveDeliver)objective).Target = data != null ? (NPC.NPCType)HandleData.StringToInt(0,data.Get("Target")) : availableNPCs.RandomEntry().npcType;
		return objective;
	}
	public override string TargetID() {
		return Manager<GameManager>.Instance.ItemSystem.Resources.Objects[objective.ID].Component.LocalizedDisplayName;
	}

	public override string TargetNPC() {
		return Manager<GameManager>.Instance.GetNPC(((ObjectiveDeliver)objective).Target).LocalizedDisplayName;
	}

	public override Hashtable GetData() {
		saveData.Set("DeliverID",objective.ID);
		saveData.Set("Target", (int)((ObjectiveDeliver)objective).Target);
		return base.GetData();
	}

	#endregion
}
