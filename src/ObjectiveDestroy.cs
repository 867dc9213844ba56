using UnityEngine;

/// <summary>
/// Destroy objective: counts plants or world entities (rocks, cobwebs) removed, of one plant ID,
/// one plant category or one entity category.
/// </summary>
[System.Serializable]
public class ObjectiveDestroy : Objective
{
	[SerializeField]
	private Entity.Types type = Entity.Types.Plant;

	[SerializeField]
	private PlantData.Categories category;

	[SerializeField]
	private Entity.Categories entityCategory;

	/// <summary>
	/// Gets or sets the kind of entity to destroy.
	/// </summary>
	public Entity.Types Type
	{
		get { return type; }
		set { type = value; }
	}

	/// <summary>
	/// Gets or sets the plant category, used when Type is Plant.
	/// </summary>
	public PlantData.Categories Category
	{
		get { return category; }
		set { category = value; }
	}

	/// <summary>
	/// Gets or sets the entity category, used when Type is Entity.
	/// </summary>
	public Entity.Categories EntityCategory
	{
		get { return entityCategory; }
		set { entityCategory = value; }
	}

	/// <summary>
	/// Gets the entity type to destroy.
	/// </summary>
	public override Entity.Types ObjectType
	{
		get { return type; }
	}

	protected override bool IsCategoryMatch(Entity entity)
	{
		return type == Entity.Types.Plant ? entity.Plant != null && entity.Plant.Data.Category == category : entity.Category == entityCategory;
	}

	protected override string CategoryID()
	{
		return type == Entity.Types.Plant ? category.ToString() : entityCategory.ToString();
	}

	protected override GameObject RequiredPrefab()
	{
		return type == Entity.Types.Plant ? PlantPrefab(id) : null;
	}
}
