using UnityEngine;

/// <summary>
/// Base of the objectives that count items of one ID or of one item category.
/// </summary>
[System.Serializable]
public abstract class ObjectiveItemCategory : Objective
{
	[SerializeField]
	private ItemCategoryData category = new ItemCategoryData();

	/// <summary>
	/// Gets or sets the item category counted by a category objective.
	/// </summary>
	public ItemCategoryData Category
	{
		get { return category; }
		set { category = value; }
	}

	protected override bool IsCategoryMatch(Entity entity)
	{
		return entity.Item != null && category != null && category.IsMatch(entity.Item);
	}

	protected override string CategoryID()
	{
		return category != null ? category.GetCategories().Last() : string.Empty;
	}

	protected override string CategoryPath()
	{
		return category != null ? category.Path : string.Empty;
	}
}
