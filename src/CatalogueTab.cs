/*
 * Fills a store tab's scroll list with catalogue badges, one per item and currency. HandleCategory
 * clears the selection and lets the base class take the category. For plain categories it then
 * passes the category's items to HandleItems. HandleItems filters the items, inserts a gem badge
 * and/or a pearl badge for each, puts the focused item's badges at the front and selects a badge
 * for the preferred item. Each Insert method adds to the same scroll list, using one delegate to
 * enable the badge and one to fill it. The lookups search the list's object pool by item ID.
 */
using System;
using System.Collections.Generic;

public class CatalogueTab : StoreTab<CatalogueBadge>
{
	public override void Enable()
	{
		base.Enable();
		Clear();
	}

	public override void UpdateSelectionWithFocus(CatalogueTabButton selectedButton, Item focusedItem)
	{
		// Reports the tutorial condition for the chosen category before the base class updates the
		// selection.
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenCatalogueTab, selectedButton.Category.ID);
		base.UpdateSelectionWithFocus(selectedButton, focusedItem);
	}

	public override void HandleCategory(CatalogueCategory selectedCategory, Item focusedItem = null)
	{
		// Drops any previous selection so HandleItems can pick a fresh one; this.selectedCategory
		// below is read only after the base call has run.
		UpdateSelectedItem(null, null);
		base.HandleCategory(selectedCategory, focusedItem);
		switch (this.selectedCategory.Type)
		{
		case CatalogueContent.ContentTypes.Category:
			HandleItems(this.selectedCategory.Items, focusedItem);
			break;
		}
	}

	public override void HandleItems(List<Item> items, Item focusedItem = null, bool isStoreFrontCollection = false)
	{
		if (!items.IsEmpty())
		{
			int badgeCount = 0;
			bool selected = false;
			// Badges go only to items that are purchasable with the given store-front flag, don't
			// own the current stage's upgrade and can still upgrade.
			foreach (Item item in items.FindAll((Item i) => i.Data.IsPurchasable(false, false, false, isStoreFrontCollection) && !i.CurrentStage.OwnsUpgrade && i.CurrentStage.CanUpgrade))
			{
				bool hasGemBadge = false;
				bool isFocused = focusedItem != null && focusedItem.ID == item.ID;
				if (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0)
				{
					// A focused item's gem badge goes to index 0; any other goes after the badges
					// already inserted in this call, as counted by badgeCount.
					InsertPurchase((!isFocused) ? badgeCount : 0, item, Currency.Types.Gems, item.CurrentStage.StoreData.ProcessedCatalogueGemPrice);
					hasGemBadge = true;
					badgeCount++;
					if (focusedItem == null || isFocused)
					{
						if (!selected)
						{
							UpdateSelectedItem(item, null);
							item.SelectedCurrency = Currency.Types.Gems;
							selected = true;
							giftButton.UpdateButtonWithItem(item);
						}
					}
				}
				// There is no pearl badge when the pearl price is zero or below. An item that got
				// a gem badge also gets a pearl one only when its stage is purchasable, at the
				// required level and unlocked.
				if (item.CurrentStage.StoreData.ProcessedCataloguePearlPrice <= 0 || (hasGemBadge && (!item.CurrentStage.Purchasable || !item.CurrentStage.InformationData.IsRequiredLevel || !item.CurrentStage.InformationData.IsUnlocked)))
				{
					continue;
				}
				// The focused item's pearl badge goes to 1, right after its own gem badge, or to 0
				// if it had none. Example: A (gem and pearl, passing the checks) then focused B
				// (pearl only) gives B-pearl, A-gem, A-pearl.
				InsertPurchase((!isFocused) ? badgeCount : ((!selected) ? 0 : 1), item, Currency.Types.Pearls, item.CurrentStage.StoreData.ProcessedCataloguePearlPrice);
				badgeCount++;
				// With a focus set, only the focused item can become the selection; without one,
				// the first badge inserted wins.
				if (focusedItem != null && !isFocused)
				{
					continue;
				}
				if (!selected)
				{
					UpdateSelectedItem(item, null);
					item.SelectedCurrency = Currency.Types.Pearls;
					selected = true;
					giftButton.UpdateButtonWithItem(item);
				}
			}
		}
	}

	private void InsertPurchase(int index, Item item, Currency.Types currencyType, int price)
	{
		// Each item badge starts with its information view collapsed; the delegates capture this
		// item, currency and price for the pooled badge.
		item.InformationToggled = false;
		scrollViewList.Insert(index, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			((CatalogueBadge)b).UpdateBadge(item, currencyType, price);
		});
	}

	protected override void InsertInAppPurchase(int index, InAppPurchase inAppPurchase, bool isVIP = false)
	{
		scrollViewList.Insert(index, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			((CatalogueBadge)b).UpdateBadge(inAppPurchase, isVIP);
		});
	}

	protected override void InsertConverter(int index, CurrencyConverter converter)
	{
		scrollViewList.Insert(index, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			((CatalogueBadge)b).UpdateBadge(converter);
		});
	}

	protected override void InsertStoreFront(CatalogueStoreFrontSet set)
	{
		// Store fronts always go to the end of the list.
		scrollViewList.Insert(scrollViewList.Count, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			b.Enable();
		}, delegate(ScrollViewObject<CatalogueBadge> b)
		{
			((CatalogueBadge)b).UpdateBadge(set);
		});
	}

	public override List<ScrollViewObject<CatalogueBadge>> GetBadges(string id)
	{
		// Can return two badges for one item: its gem badge and its pearl badge.
		return scrollViewList.ObjectPool.FindAll((ScrollViewObject<CatalogueBadge> o) => ((CatalogueBadge)o).ItemBadge.Item != null && ((CatalogueBadge)o).ItemBadge.Item.ID == id);
	}

	public override CatalogueBadge GetBadge(string id)
	{
		// Returns only the badge whose currency matches the one selected for the item, or null if
		// there is none.
		return scrollViewList.ObjectPool.Find((ScrollViewObject<CatalogueBadge> o) => ((CatalogueBadge)o).ItemBadge.Item != null && ((CatalogueBadge)o).ItemBadge.Item.ID == id && ((CatalogueBadge)o).ItemBadge.Item.SelectedCurrency == ((CatalogueBadge)o).ItemBadge.CurrencyType) as CatalogueBadge;
	}

	public bool IsEquipmentPurchasable(ItemEquipmentData.Actions action)
	{
		// True when at least one Equipment item has this action and passes the purchasable check
		// with these flags.
		return categoryDictionary["Equipment"].Items.Find((Item i) => i.CurrentStage.EquipmentData.Action == action && i.Data.IsPurchasable(true, true, true, false)) != null;
	}
}
