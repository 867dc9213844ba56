using UnityEngine;
using System.Collections;

/// <summary>
/// The fruit of a grown tree: which item it bears, whether the fruit hangs in it, and dropping
/// that fruit as items on the free tiles around the tree when it is shaken.
/// </summary>
public class FruitTree
{
	private Plant plant;
	private string fruitType = string.Empty;
	private bool hasFruit;
	private Transform treeChild;

	public FruitTree(Plant _plant)
	{
		plant = _plant;
	}

	/// <summary>
	/// The item ID the tree bears; until set, the starting fruit chosen for this kind of tree.
	/// </summary>
	public string FruitType
	{
		get
		{
			if (string.IsNullOrEmpty(fruitType) && Manager<GameManager>.Instance.PlantSystem.StartingFruit.ContainsKey(plant.Data.ID))
			{
				fruitType = Manager<GameManager>.Instance.PlantSystem.StartingFruit[plant.Data.ID];
			}
			return fruitType;
		}
		set { fruitType = value; }
	}

	public bool HasFruit { get { return hasFruit; } }

	/// <summary>
	/// Puts the grown tree's model under the plant and shows its fruit children while it bears
	/// fruit.
	/// </summary>
	public void UpdateTree()
	{
		if (plant.LastStage.TreeData == null)
		{
			return;
		}

		if (treeChild == null && plant.LastStage.TreeData.TreeChild != null)
		{
			treeChild = plant.LastStage.TreeData.TreeChild;
			treeChild.parent = plant.CachedTransform;
			treeChild.ResetLocal();
		}

		if (treeChild != null)
		{
			foreach (Transform child in treeChild.GetAllChildrenAndSubChildren())
			{
				if (child.name.ToLower().StartsWith("fruit"))
				{
					child.gameObject.SetActive(hasFruit);
				}
			}
		}
	}

	public void Spawn()
	{
		hasFruit = true;
		UpdateTree();
	}

	/// <summary>
	/// Shakes the leaves: the leaf particle and the tree's shake animation.
	/// </summary>
	public void Shake(string leafParticleID)
	{
		if (GameResources.HasObject(leafParticleID))
		{
			GameResources.CreateParticle(leafParticleID, null, plant.CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 2f);
		}

		Animation animation = treeChild != null ? treeChild.GetComponent<Animation>() : null;
		if (animation != null)
		{
			animation.Play("shaketree");
		}
	}

	/// <summary>
	/// Drops the fruit: one item per possible fruit, each on a free tile around the tree.
	/// </summary>
	public void Drop()
	{
		if (!hasFruit || string.IsNullOrEmpty(FruitType))
		{
			return;
		}

		int count = plant.LastStage.TreeData != null ? Mathf.Max(1, plant.LastStage.TreeData.PossibleFruitCount) : 1;
		int layer = plant.WorldLayer;
		int x = plant.DataPositionX;
		int z = plant.DataPositionZ;

		for (int dx = -1; dx <= 1 && count > 0; dx++)
		{
			for (int dz = -1; dz <= 1 && count > 0; dz++)
			{
				if ((dx != 0 || dz != 0) && GridData.CheckLocation("Dropping", layer, x + dx, z + dz))
				{
					GameObject fruit = Manager<GameManager>.Instance.ItemSystem.CreateItem(FruitType, x + dx, z + dz, layer, false, false);
					if (fruit != null)
					{
						Manager<TutorialManager>.Instance.FruitDropped(fruit.GetComponent<Item>());
						count--;
					}
				}
			}
		}

		hasFruit = false;
		UpdateTree();
	}

	public void Clear()
	{
		hasFruit = false;
		treeChild = null;
	}

	public void SetData(Hashtable data)
	{
		string savedFruit = data.Get("FruitType");
		if (!string.IsNullOrEmpty(savedFruit))
		{
			fruitType = savedFruit;
		}
		hasFruit = HandleData.StringToBool(false, data.Get("HasFruit"));
	}

	public void GetData(Hashtable data)
	{
		data.SetIf("FruitType", fruitType, !string.IsNullOrEmpty(fruitType));
		data.SetIf("HasFruit", hasFruit, hasFruit);
	}
}
