using UnityEngine;

/// <summary>
/// The player model shown in the UI (Prefabs/Characters/PlayerPreview, the same rig as the
/// player). A screen parents it under its "Preview" holder with UpdateParent; it wears what the
/// player wears, and the outfit tab can try other outfits on it without the player wearing them.
/// </summary>
public class PlayerOutfitPreview : UIObject
{
	private PlayerOutfit outfit;
	private Item[] previewOutfitData = new Item[4];
	private Animation animationComponent;

	/// <summary>
	/// What the preview wears, by ItemOutfitData.OutfitTypes.
	/// </summary>
	public Item[] PreviewOutfitData
	{
		get { return previewOutfitData; }
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		outfit = new PlayerOutfit(CachedTransform);
		animationComponent = GetComponentInChildren<Animation>();

		Hide();
	}

	/// <summary>
	/// Parents the preview under holder and dresses it like the player; null detaches and hides
	/// it.
	/// </summary>
	public void UpdateParent(Transform holder)
	{
		if (holder == null)
		{
			Hide();
			CachedTransform.parent = null;
			return;
		}

		CachedTransform.parent = holder;
		CachedTransform.localPosition = Vector3.zero;
		CachedTransform.localRotation = Quaternion.identity;
		CachedTransform.localScale = Vector3.one;

		foreach (Transform child in GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = holder.gameObject.layer;
		}

		Show();
		ResetPreview();
	}

	/// <summary>
	/// Puts item on. wearOnPlayer makes the player wear it (and take off what it replaces);
	/// showOnPreview draws it on the preview.
	/// </summary>
	public void WearOutfitPart(Item item, bool wearOnPlayer, bool showOnPreview)
	{
		if (item == null)
		{
			return;
		}

		if (wearOnPlayer)
		{
			Manager<DataManager>.Instance.PlayerData.Outfit.WearOutfitPart(item);
		}

		if (showOnPreview)
		{
			outfit.WearOutfitPart(item, true);
			previewOutfitData[(int)item.CurrentStage.OutfitData.OutfitType] = item;
		}
	}

	/// <summary>
	/// Takes item off the player and the preview.
	/// </summary>
	public void RemoveOutfitPart(Item item)
	{
		if (item == null)
		{
			return;
		}

		if (item.CurrentStage.OutfitData.Equiped)
		{
			Manager<DataManager>.Instance.PlayerData.Outfit.RemoveOutfitPart(item);
		}

		ResetPreviewPart(item.CurrentStage.OutfitData.OutfitType);
	}

	/// <summary>
	/// Shows on the preview what the player wears of type, or nothing.
	/// </summary>
	public void ResetPreviewPart(ItemOutfitData.OutfitTypes type)
	{
		int index = (int)type;
		Item worn = Manager<DataManager>.Instance.PlayerData.Outfit.OutfitData[index];

		if (worn != null)
		{
			outfit.WearOutfitPart(worn, true);
		}
		else
		{
			outfit.ResetOutfitPart(index);
		}

		previewOutfitData[index] = worn;
	}

	/// <summary>
	/// Matches the preview to the player's gender and worn outfit.
	/// </summary>
	public void ResetPreview()
	{
		PlayerData.Genders gender = Manager<DataManager>.Instance.PlayerData.Gender;

		outfit.GenderData[PlayerData.Genders.Male].UpdateHeadMesh(gender != PlayerData.Genders.Female);
		outfit.GenderData[PlayerData.Genders.Male].UpdateClothingMeshes(gender != PlayerData.Genders.Female);
		outfit.GenderData[PlayerData.Genders.Female].UpdateHeadMesh(gender == PlayerData.Genders.Female);
		outfit.GenderData[PlayerData.Genders.Female].UpdateClothingMeshes(gender == PlayerData.Genders.Female);

		for (int i = 0; i < previewOutfitData.Length; i++)
		{
			ResetPreviewPart((ItemOutfitData.OutfitTypes)i);
		}
	}

	/// <summary>
	/// Plays the preview's "levelup" animation, when it has one.
	/// </summary>
	public void HandleLevelUp()
	{
		if (animationComponent != null && animationComponent.GetClip("levelup") != null)
		{
			animationComponent.Play("levelup");
		}
	}
}
