using UnityEngine;

/// <summary>
/// Harvest objective: counts crops harvested, of one plant ID or any crop.
/// </summary>
[System.Serializable]
public class ObjectiveHarvest : Objective
{
	/// <summary>
	/// Gets the entity type; always plants.
	/// </summary>
	public override Entity.Types ObjectType
	{
		get { return Entity.Types.Plant; }
	}

	protected override bool IsCategoryMatch(Entity entity)
	{
		return entity.Plant != null && entity.Plant.Data.Category == PlantData.Categories.Crop;
	}

	protected override string CategoryID()
	{
		return PlantData.Categories.Crop.ToString();
	}

	protected override GameObject RequiredPrefab()
	{
		return PlantPrefab(id);
	}
}
