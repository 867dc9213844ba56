using UnityEngine;

/// <summary>
/// The player's head on the world map ("You"): the "HeadMale" or "HeadFemale" child by the
/// player's gender, with the worn headgear and glasses on the "Hat" and "Glasses" mesh filters.
/// </summary>
public class PlayerHeadPreview : UIObject
{
	private MeshFilter hatMeshFilter;
	private MeshFilter glassesMeshFilter;

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("HeadMale", CachedTransform.FindChild("HeadMale"));
		cachedTransforms.Add("HeadFemale", CachedTransform.FindChild("HeadFemale"));
		cachedTransforms.Add("Hat", CachedTransform.FindChild("Hat"));
		cachedTransforms.Add("Glasses", CachedTransform.FindChild("Glasses"));

		hatMeshFilter = cachedTransforms["Hat"] != null ? cachedTransforms["Hat"].GetComponent<MeshFilter>() : null;
		glassesMeshFilter = cachedTransforms["Glasses"] != null ? cachedTransforms["Glasses"].GetComponent<MeshFilter>() : null;
	}

	/// <summary>
	/// Redraws the head from the player's gender and worn outfit.
	/// </summary>
	public void UpdateOutfit()
	{
		bool isFemale = Manager<DataManager>.Instance.PlayerData.Gender == PlayerData.Genders.Female;

		if (cachedTransforms["HeadMale"] != null)
		{
			SetActive(cachedTransforms["HeadMale"].gameObject, !isFemale);
		}
		if (cachedTransforms["HeadFemale"] != null)
		{
			SetActive(cachedTransforms["HeadFemale"].gameObject, isFemale);
		}

		UpdatePart(hatMeshFilter, ItemOutfitData.OutfitTypes.Headgear);
		UpdatePart(glassesMeshFilter, ItemOutfitData.OutfitTypes.Glasses);
	}

	private void UpdatePart(MeshFilter meshFilter, ItemOutfitData.OutfitTypes type)
	{
		if (meshFilter == null)
		{
			return;
		}

		Item worn = Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[(int)type];

		if (worn != null)
		{
			worn.UpdateMesh(meshFilter);
		}
		else
		{
			meshFilter.sharedMesh = null;
		}
	}
}
