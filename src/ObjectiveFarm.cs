using UnityEngine;

/// <summary>
/// Farm objective: counts seeds planted on farm plots, of one seed ID or any seed box.
/// </summary>
[System.Serializable]
public class ObjectiveFarm : Objective
{
	protected override bool IsCategoryMatch(Entity entity)
	{
		return entity.Item != null && new ItemCategoryData(CategoryPath()).IsMatch(entity.Item);
	}

	protected override string CategoryID()
	{
		return ItemFloraData.FloraTypes.Seedbox.ToString();
	}

	protected override string CategoryPath()
	{
		return ItemInformationData.Categories.Flora + "," + ItemFloraData.FloraTypes.Seedbox;
	}
}
