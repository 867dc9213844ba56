using UnityEngine;

/// <summary>
/// Base of the objectives that count collectables of one ID or of one collectable type.
/// </summary>
[System.Serializable]
public abstract class ObjectiveCollectable : Objective
{
	[SerializeField]
	private ItemCollectableData.CollectableTypes collectableType;

	/// <summary>
	/// Gets or sets the collectable type counted by a category objective.
	/// </summary>
	public ItemCollectableData.CollectableTypes CollectableType
	{
		get { return collectableType; }
		set { collectableType = value; }
	}

	protected override bool IsCategoryMatch(Entity entity)
	{
		return entity.Item != null && new ItemCategoryData(CategoryPath()).IsMatch(entity.Item);
	}

	protected override string CategoryID()
	{
		return collectableType.ToString();
	}

	protected override string CategoryPath()
	{
		return ItemInformationData.Categories.Collectable + "," + collectableType;
	}
}
