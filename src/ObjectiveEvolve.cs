using UnityEngine;

/// <summary>
/// Evolve objective: counts plants that reach their next stage, of one plant ID or of one plant category.
/// </summary>
[System.Serializable]
public class ObjectiveEvolve : Objective
{
	[SerializeField]
	private PlantData.Categories category;

	/// <summary>
	/// Gets or sets the plant category counted by a category objective.
	/// </summary>
	public PlantData.Categories Category
	{
		get { return category; }
		set { category = value; }
	}

	/// <summary>
	/// Gets the entity type; always plants.
	/// </summary>
	public override Entity.Types ObjectType
	{
		get { return Entity.Types.Plant; }
	}

	protected override bool IsCategoryMatch(Entity entity)
	{
		return entity.Plant != null && entity.Plant.Data.Category == category;
	}

	protected override string CategoryID()
	{
		return category.ToString();
	}

	protected override GameObject RequiredPrefab()
	{
		return PlantPrefab(id);
	}
}
