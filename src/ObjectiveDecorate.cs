using UnityEngine;

/// <summary>
/// Decorate objective: counts decorations placed (and takes one off for each one picked up again),
/// of one ID or of one decoration type; furniture is matched on its furniture type too.
/// </summary>
[System.Serializable]
public class ObjectiveDecorate : Objective
{
	[SerializeField]
	private ItemDecorationData.DecorationTypes decorationType;

	[SerializeField]
	private ItemFurnitureData.FurnitureTypes furnitureType;

	/// <summary>
	/// Gets or sets the decoration type.
	/// </summary>
	public ItemDecorationData.DecorationTypes DecorationType
	{
		get { return decorationType; }
		set { decorationType = value; }
	}

	/// <summary>
	/// Gets or sets the furniture type, used when the decoration type is Furniture.
	/// </summary>
	public ItemFurnitureData.FurnitureTypes FurnitureType
	{
		get { return furnitureType; }
		set { furnitureType = value; }
	}

	protected override bool IsCategoryMatch(Entity entity)
	{
		return entity.Item != null && new ItemCategoryData(CategoryPath()).IsMatch(entity.Item);
	}

	protected override string CategoryID()
	{
		return decorationType == ItemDecorationData.DecorationTypes.Furniture ? furnitureType.ToString() : decorationType.ToString();
	}

	protected override string CategoryPath()
	{
		return ItemInformationData.Categories.Decoration + "," + decorationType + (decorationType == ItemDecorationData.DecorationTypes.Furniture ? "," + furnitureType : string.Empty);
	}
}
