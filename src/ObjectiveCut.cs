using UnityEngine;

/// <summary>
/// Cut objective: counts trees chopped down, of one tree ID or any tree.
/// </summary>
[System.Serializable]
public class ObjectiveCut : Objective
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
		return entity.Plant != null && entity.Plant.Data.Category == PlantData.Categories.Tree;
	}

	protected override string CategoryID()
	{
		return PlantData.Categories.Tree.ToString();
	}

	protected override GameObject RequiredPrefab()
	{
		return PlantPrefab(id);
	}
}
