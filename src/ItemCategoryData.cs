/*
 * Describes an item's place in a category tree and tests items against it. The tree has a top
 * category, one subtype for some categories, and a third level only under decoration furniture or
 * outfit clothing. Code can build an instance from a comma-separated path, or set it through its
 * properties. It compares the instance with another category description or with an item's current
 * stage, and can turn it back into a path. GetCategories is the one place that decides which
 * levels exist, so Path and the path constructor stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every subtype field is kept, but only the ones that fit the current category are read by
/// IsMatch, GetCategories and Path.
/// </summary>
[Serializable]
public class ItemCategoryData : BaseClass
{
    [SerializeField]
    private ItemInformationData.Categories category;

    [SerializeField]
    private ItemCollectableData.CollectableTypes collectableType;

    [SerializeField]
    private ItemOutfitData.OutfitTypes outfitType;

    [SerializeField]
    private ItemClothingData.ClothingTypes clothingType;

    [SerializeField]
    private ItemDecorationData.DecorationTypes decorationType;

    [SerializeField]
    private ItemFurnitureData.FurnitureTypes furnitureType;

    [SerializeField]
    private ItemFloraData.FloraTypes floraType;

    [SerializeField]
    private ItemConsumptionData.ConsumptionTypes consumptionType;

    public ItemInformationData.Categories Category
	{
		get
		{
			return category;
		}
		set
		{
			category = value;
		}
	}

	public ItemCollectableData.CollectableTypes CollectableType
	{
		get
		{
			return collectableType;
		}
		set
		{
			collectableType = value;
		}
	}

	public ItemOutfitData.OutfitTypes OutfitType
	{
		get
		{
			return outfitType;
		}
		set
		{
			outfitType = value;
		}
	}

	public ItemClothingData.ClothingTypes ClothingType
	{
		get
		{
			return clothingType;
		}
		set
		{
			clothingType = value;
		}
	}

	public ItemDecorationData.DecorationTypes DecorationType
	{
		get
		{
			return decorationType;
		}
		set
		{
			decorationType = value;
		}
	}

	public ItemFurnitureData.FurnitureTypes FurnitureType
	{
		get
		{
			return furnitureType;
		}
		set
		{
			furnitureType = value;
		}
	}

	public ItemFloraData.FloraTypes FloraType
	{
		get
		{
			return floraType;
		}
		set
		{
			floraType = value;
		}
	}

	public ItemConsumptionData.ConsumptionTypes ConsumptionType
	{
		get
		{
			return consumptionType;
		}
		set
		{
			consumptionType = value;
		}
	}

	/// <summary>
	/// Matches when the top category is equal and the subtype for that category is equal; subtypes
	/// of other categories are ignored. The furniture or clothing level only counts when the
	/// decoration type is Furniture or the outfit type is Clothing. Example: two Outfit entries,
	/// both Headgear, with different clothingType values still match.
	/// </summary>
	public bool IsMatch(ItemCategoryData itemCategoryData)
	{
		// The early return lets each case below compare only its own subtype.
		if (category != itemCategoryData.Category)
		{
			return false;
		}
		switch (itemCategoryData.Category)
		{
		case ItemInformationData.Categories.Collectable:
			return collectableType == itemCategoryData.CollectableType;
		case ItemInformationData.Categories.Consumption:
			return consumptionType == itemCategoryData.ConsumptionType;
		case ItemInformationData.Categories.Flora:
			return floraType == itemCategoryData.FloraType;
		case ItemInformationData.Categories.Decoration:
			// The decoration types are already known to be equal when the second check runs, so
			// testing the argument's type is the same as testing this one's.
			if (decorationType == itemCategoryData.DecorationType && (itemCategoryData.DecorationType != ItemDecorationData.DecorationTypes.Furniture || furnitureType == itemCategoryData.FurnitureType))
			{
				return true;
			}
			return false;
		case ItemInformationData.Categories.Outfit:
			if (outfitType == itemCategoryData.OutfitType && (itemCategoryData.OutfitType != ItemOutfitData.OutfitTypes.Clothing || clothingType == itemCategoryData.ClothingType))
			{
				return true;
			}
			return false;
		// The category is already known to be equal here, so any other category matches on
		// category alone.
		default:
			return category == itemCategoryData.Category;
		}
	}

	/// <summary>
	/// Same rules as the overload above, but the values are read from the item's current stage data
	/// instead of from another category object.
	/// </summary>
	public bool IsMatch(Item item)
	{
		if (category != item.CurrentStage.InformationData.Category)
		{
			return false;
		}
		switch (item.CurrentStage.InformationData.Category)
		{
		case ItemInformationData.Categories.Collectable:
			return collectableType == item.CurrentStage.CollectableData.CollectableType;
		case ItemInformationData.Categories.Consumption:
			return consumptionType == item.CurrentStage.ConsumptionData.ConsumptionType;
		case ItemInformationData.Categories.Flora:
			return floraType == item.CurrentStage.FloraData.FloraType;
		case ItemInformationData.Categories.Decoration:
			// Short-circuiting means FurnitureData is only read when the item's decoration type is
			// Furniture.
			if (decorationType == item.CurrentStage.DecorationData.DecorationType && (item.CurrentStage.DecorationData.DecorationType != ItemDecorationData.DecorationTypes.Furniture || furnitureType == item.CurrentStage.DecorationData.FurnitureData.FurnitureType))
			{
				return true;
			}
			return false;
		case ItemInformationData.Categories.Outfit:
			// ClothingData is read only when the outfit type is Clothing, for the same reason.
			if (outfitType == item.CurrentStage.OutfitData.OutfitType && (item.CurrentStage.OutfitData.OutfitType != ItemOutfitData.OutfitTypes.Clothing || clothingType == item.CurrentStage.OutfitData.ClothingData.ClothingType))
			{
				return true;
			}
			return false;
		default:
			return category == item.CurrentStage.InformationData.Category;
		}
	}

	public ItemCategoryData()
	{
	}

	/// <summary>
	/// Reads a path such as "Outfit,Clothing,Dress". The first token sets the category. Each
	/// further token fills the next level, and reading stops once the list is no longer filled.
	/// Example: "Outfit,Clothing,Dress" sets outfitType to Clothing and clothingType to Dress;
	/// "Outfit" alone leaves both subtypes at their defaults.
	/// </summary>
	public ItemCategoryData(string path)
	{
		List<string> list = new List<string>(path.Split(','));
		if (!list.IsFilled())
		{
			return;
		}
		// Each StringToEnum call is given a default value of the target enum as its first
		// argument; here it is Miscellaneous.
		category = HandleData.StringToEnum(ItemInformationData.Categories.Miscellaneous, list[0]);
		// Each level is removed after it is read, so list[0] is always the next token down.
		list.RemoveAt(0);
		if (!list.IsFilled())
		{
			return;
		}
		// Categories with no case here, such as Equipment, ignore any tokens after the first.
		switch (category)
		{
		case ItemInformationData.Categories.Collectable:
			collectableType = HandleData.StringToEnum(ItemCollectableData.CollectableTypes.Fish, list[0]);
			break;
		case ItemInformationData.Categories.Consumption:
			consumptionType = HandleData.StringToEnum(ItemConsumptionData.ConsumptionTypes.Miscellaneous, list[0]);
			break;
		case ItemInformationData.Categories.Flora:
			floraType = HandleData.StringToEnum(ItemFloraData.FloraTypes.Miscellaneous, list[0]);
			break;
		case ItemInformationData.Categories.Decoration:
			decorationType = HandleData.StringToEnum(ItemDecorationData.DecorationTypes.Miscellaneous, list[0]);
			list.RemoveAt(0);
			// A third token is parsed as a furniture type whenever one is present, whatever the
			// decoration type. GetCategories, however, writes it back only for Furniture.
			if (list.IsFilled())
			{
				furnitureType = HandleData.StringToEnum(ItemFurnitureData.FurnitureTypes.Miscellaneous, list[0]);
			}
			break;
		case ItemInformationData.Categories.Outfit:
			outfitType = HandleData.StringToEnum(ItemOutfitData.OutfitTypes.Headgear, list[0]);
			list.RemoveAt(0);
			if (list.IsFilled())
			{
				clothingType = HandleData.StringToEnum(ItemClothingData.ClothingTypes.Shirt, list[0]);
			}
			break;
		}
	}

	/// <summary>
	/// Joins GetCategories with commas and no trailing separator. Example: Decoration, Furniture
	/// and a furniture type give three comma-separated names, which the path constructor can read
	/// back.
	/// </summary>
	public string Path
	{
		get
		{
			string text = string.Empty;
			List<string> categories = GetCategories();
			while (categories.IsFilled())
			{
				// A comma is added only once text is non-empty, so the first name has none in
				// front of it.
				text = text + (string.IsNullOrEmpty(text) ? string.Empty : ",") + categories[0];
				categories.RemoveAt(0);
			}
			return text;
		}
	}

	/// <summary>
	/// Always starts with the category name. It then adds the subtype for the five categories that
	/// have one, and a third name only for Furniture decorations or Clothing outfits.
	/// </summary>
	public List<string> GetCategories()
	{
		List<string> list = new List<string> { category.ToString() };
		switch (category)
		{
		case ItemInformationData.Categories.Collectable:
			list.Add(collectableType.ToString());
			break;
		case ItemInformationData.Categories.Consumption:
			list.Add(consumptionType.ToString());
			break;
		case ItemInformationData.Categories.Flora:
			list.Add(floraType.ToString());
			break;
		case ItemInformationData.Categories.Decoration:
			list.Add(decorationType.ToString());
			if (decorationType == ItemDecorationData.DecorationTypes.Furniture)
			{
				list.Add(furnitureType.ToString());
			}
			break;
		case ItemInformationData.Categories.Outfit:
			list.Add(outfitType.ToString());
			if (outfitType == ItemOutfitData.OutfitTypes.Clothing)
			{
				list.Add(clothingType.ToString());
			}
			break;
		}
		return list;
	}
}
