/*
 * Holds parallel lists of item IDs and equip flags, kept aligned by index through AddItemToEquip
 * and RemoveItemToEquip. On Execute each listed item goes to the player: two reserved IDs put on
 * the outfit's starter hair or starter clothing, and any other ID creates a stored item that is
 * worn when its flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class TutorialStepPartEquipItems : TutorialStepExecutePart
{
	
	#region properties
	
	[SerializeField] private List<string> itemsToEquip;
	[SerializeField] private List<bool> equip;
	
	public List<string> ItemsToEquip
	{
		get
		{
			if (itemsToEquip == null)
			{
				itemsToEquip = new List<string>();
			}
			return itemsToEquip;
		}
		set
		{
			itemsToEquip = value;
		} 
	}
	
	public List<bool> Equip
	{
		get
		{
			if (equip == null)
			{
				// The constructor argument sets capacity only, so the new list is empty rather
				// than filled with false.
				equip = new List<bool>(itemsToEquip.Count);
			}
			return equip;
		}
		set
		{
			equip = value;
		} 
	}

	#endregion
	
	#region methods
	
	public void AddItemToEquip (string itemID)
	{
		ItemsToEquip.Add(itemID);
		Equip.Add(false);
	}
	
	public void RemoveItemToEquip (string itemID)
	{
		// IndexOf finds the first occurrence, so with duplicate IDs the earliest entry and its
		// flag are removed together.
		int index = ItemsToEquip.IndexOf(itemID);
		
		ItemsToEquip.RemoveAt(index);
		Equip.RemoveAt(index);
	}
	
	public override void Execute(bool priority)
	{
		ExecuteEquipItems();
		base.Execute(priority);
	}

	public void ExecuteEquipItems()
	{
		// Give the player all the items that are necessary
		for (int i = 0; i < itemsToEquip.Count; ++i )
		{
			string itemID = itemsToEquip[i];

			switch (itemID)
			{
				
				case "STARTER_HAIR":
					Manager<DataManager>.Instance.PlayerData.Outfit.WearOutfitPart(Manager<DataManager>.Instance.PlayerData.Outfit.StarterHair);
					break;
				case "STARTER_CLOTHING":
					Manager<DataManager>.Instance.PlayerData.Outfit.WearOutfitPart(Manager<DataManager>.Instance.PlayerData.Outfit.StarterClothing);
					break;
				default:
					 // When equip[i] is false the item is only created, and true rather than false
					 // is passed as the fifth argument to CreateStoredItem.
					 if (equip[i])
			     	 {
						 Manager<DataManager>.Instance.PlayerData.Outfit.WearOutfitPart(Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(itemID, 1, false, true, false, FeedbackMessage.MessageTypes.ItemTransferred));
			     	 }
			     	 else
			     	 {
					     Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(itemID, 1, false, true, true, FeedbackMessage.MessageTypes.ItemTransferred);
			     	 }
					break;
			}
		}
	}
	#endregion
	
}
