using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// InventoryPopup's outfit store: the outfit categories (StoreManager.Outfits) with the player's
/// preview model beside them ("Content/Preview"). Owned outfits are listed with their Use/Equip
/// layout, the others once per currency they can be bought with. Selecting an outfit tries it on
/// the preview; leaving the tab puts the worn outfit back on it.
/// </summary>
public class OutfitTab : StoreTab<CatalogueBadge>
{
	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Preview", CachedTransform.FindChild("Content/Preview"));
	}

	public override void Enable()
	{
		base.Enable();

		Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(cachedTransforms["Preview"]);
		Clear();
	}

	public override void Disable()
	{
		UpdateSelectedItem(null, null);
		Manager<DataManager>.Instance.PlayerData.PlayerPreview.ResetPreview();
		Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(null);

		base.Disable();
	}

	public override void HandleCategory(CatalogueCategory selectedCategory, Item focusedItem = null)
	{
		UpdateSelectedItem(null, null);
		base.HandleCategory(selectedCategory, focusedItem);

		if (this.selectedCategory.Type == CatalogueContent.ContentTypes.Category)
		{
			HandleItems(this.selectedCategory.Items, focusedItem);
		}
	}

	/// <summary>
	/// Owned outfits first keep their own badge; the rest get a gem and/or pearl badge. The
	/// focused item goes to the top.
	/// </summary>
	public override void HandleItems(List<Item> items, Item focusedItem = null, bool isStoreFrontCollection = false)
	{
		if (items.IsEmpty())
		{
			return;
		}

		int index = 0;

		foreach (Item item in items)
		{
			bool isFocused = focusedItem != null && focusedItem.ID == item.ID;
			Item owned = Manager<GameManager>.Instance.ItemSystem.Outfits.Objects.Find(o => o.ID == item.ID);

			if (owned != null)
			{
				InsertOwned(isFocused ? 0 : index, owned);
				index++;
				continue;
			}

			if (!item.Data.IsPurchasable(false, false, false, isStoreFrontCollection))
			{
				continue;
			}

			if (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0)
			{
				InsertPurchase(isFocused ? 0 : index, item, Currency.Types.Gems, item.CurrentStage.StoreData.ProcessedCatalogueGemPrice);
				index++;
			}

			if (item.CurrentStage.StoreData.ProcessedCataloguePearlPrice > 0)
			{
				InsertPurchase(isFocused ? 0 : index, item, Currency.Types.Pearls, item.CurrentStage.StoreData.ProcessedCataloguePearlPrice);
				index++;
			}
		}
	}

	private void InsertOwned(int index, Item item)
	{
		item.InformationToggled = false;
		scrollViewList.Insert(index, b => b.Enable(), b => ((CatalogueBadge)b).UpdateBadge(item));
	}

	private void InsertPurchase(int index, Item item, Currency.Types currencyType, int price)
	{
		item.InformationToggled = false;
		scrollViewList.Insert(index, b => b.Enable(), b => ((CatalogueBadge)b).UpdateBadge(item, currencyType, price));
	}

	protected override void InsertInAppPurchase(int index, InAppPurchase inAppPurchase, bool isVIP = false)
	{
		scrollViewList.Insert(index, b => b.Enable(), b => ((CatalogueBadge)b).UpdateBadge(inAppPurchase, isVIP));
	}

	protected override void InsertConverter(int index, CurrencyConverter converter)
	{
		scrollViewList.Insert(index, b => b.Enable(), b => ((CatalogueBadge)b).UpdateBadge(converter));
	}

	protected override void InsertStoreFront(CatalogueStoreFrontSet set)
	{
		scrollViewList.Insert(scrollViewList.Count, b => b.Enable(), b => ((CatalogueBadge)b).UpdateBadge(set));
	}

	/// <summary>
	/// Selects item (of outfit type) and its badge. With updatePreview the preview model wears item,
	/// or the worn outfit of that type when item is null; isEquipped says item is the one worn.
	/// </summary>
	public void UpdateSelectedItem(Item item, CatalogueBadge badge, bool updatePreview, bool isEquipped, ItemOutfitData.OutfitTypes type)
	{
		base.UpdateSelectedItem(isEquipped ? null : item, badge);

		if (updatePreview)
		{
			PlayerOutfitPreview preview = Manager<DataManager>.Instance.PlayerData.PlayerPreview;

			if (item != null)
			{
				preview.WearOutfitPart(item, false, true);
			}
			else
			{
				preview.ResetPreviewPart(type);
			}
		}
	}

	public override List<ScrollViewObject<CatalogueBadge>> GetBadges(string id)
	{
		return scrollViewList.ObjectPool.FindAll(o => IsBadgeOf(o, id));
	}

	public override CatalogueBadge GetBadge(string id)
	{
		return scrollViewList.ObjectPool.Find(o => IsBadgeOf(o, id)) as CatalogueBadge;
	}

	private static bool IsBadgeOf(ScrollViewObject<CatalogueBadge> o, string id)
	{
		CatalogueBadge badge = o as CatalogueBadge;
		return badge != null && badge.ItemBadge != null && badge.ItemBadge.Item != null && badge.ItemBadge.Item.ID == id;
	}
}
