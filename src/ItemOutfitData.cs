/*
 * Holds an outfit item's gender, slot type and, for clothing, its clothing data, plus unserialized
 * owned and equipped flags. The slot type drives the rest, since category strings, the inactive
 * item, comparison and copying all branch on whether the outfit is clothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemOutfitData : ItemBaseData
{
	#region Field Members

	[SerializeField]
	private PlayerData.Genders gender;
	[SerializeField]
	private OutfitTypes outfitType;
	[SerializeField]
	private ItemClothingData clothingData;

	/// <summary>
	/// Runtime only; the copy constructor doesn't carry these over.
	/// </summary>
	private bool owned;
	private bool equiped;

	#endregion

	#region Properties

	public PlayerData.Genders Gender { get { return gender; } set { gender = value; } }
	public OutfitTypes OutfitType { get { return outfitType; } set { outfitType = value; } }
	public ItemClothingData ClothingData { get { return clothingData; } }

	public bool Owned { get { return owned; } set { owned = value; } }
	public bool Equiped { get { return equiped; } set { equiped = value; } }

	public bool Clothing { get { return outfitType == OutfitTypes.Clothing; } }
	public Item GetInactiveItem
	{
		get
		{
			switch(outfitType)
			{
				case OutfitTypes.Headgear:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("HAT_AUDREYTOMBOY");
				case OutfitTypes.Glasses:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("SUNGLASSES_CLASSIC");
				case OutfitTypes.Clothing:
					// Clothing prefers its own clothing data's inactive item and falls back to a
					// fixed item when that is null.
					return clothingData.GetInactiveItem ?? Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("CLOTHING_M_WHITEFLOWERSAZURE");
				case OutfitTypes.Shoes:
					return Manager<GameManager>.Instance.ItemSystem.Resources.GetItem("SHOES_BOAT_BLUE");
			}
			return null;
		}
	}
	#endregion

	#region Constructor

	public ItemOutfitData()
	{
	}

	public ItemOutfitData(ItemOutfitData originalData)
	{
		this.gender = originalData.Gender;
		this.outfitType = originalData.OutfitType;
		// Copies that aren't clothing leave clothingData unset.
		if (outfitType == OutfitTypes.Clothing)
		{
			this.clothingData = new ItemClothingData(originalData.ClothingData);
		}
	}

	#endregion

	#region Methods

	public void AddCategory(List<string> list)
	{
		// For example, a Clothing item appends "Clothing" followed by its clothing type name.
		list.Add(outfitType.ToString());
		if (outfitType == OutfitTypes.Clothing)
		{
			list.Add(clothingData.ClothingType.ToString());
		}
	}

	public bool Equals(ItemOutfitData outfitData)
	{
		// Two outfits match on type alone, or, for clothing, on type and clothing type; gender is
		// ignored. This overload doesn't override object.Equals.
		return this.outfitType == outfitData.outfitType && (!this.Clothing || this.clothingData.ClothingType == outfitData.ClothingData.ClothingType);
	}

	public override void Optimize()
	{
		this.Optimize<ItemClothingData>(ref clothingData);

		base.Optimize();
	}
	#endregion

	#region Enums

	[Serializable]
	public enum OutfitTypes
	{
		Headgear,
		Glasses,
		Shoes,
		Clothing
	}
	#endregion
}
