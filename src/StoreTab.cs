/*
 * Keeps a store catalogue as a tree of categories and shows one category at a time in a scroll
 * list, with a row of tab buttons for its siblings or subcategories. The categories are set up in
 * order: InitializeBase caches scene parts, InitializeCategories builds the root categories,
 * AddItem, AddInAppPurchases and AddCurrencyConverter fill them, and InitializeObjects sorts,
 * prunes and creates the tab buttons. Navigating through UpdateSelection, UpdateCategory and
 * PreviousCategory changes selectedCategory, rebuilds the tab row when needed and refills the list
 * through HandleCategory. The Insert, HandleItems and GetBadge methods do nothing here and are
 * virtual, so subclasses supply the actual list rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using P31.Extensions;
using P31.Serialization;


public class StoreTab<T> : ScrollViewTab<T> where T : UIObject {

	// Serialized
	[SerializeField] protected GameObject catalogueTabButtonPrefab;


	// Protected
	protected CataloguePreviousButton previousButton;

	/// <summary>
	/// Root categories only; subcategories hang off each entry's Subcategories list.
	/// </summary>
	protected List<CatalogueCategory> categories = new List<CatalogueCategory>();
	/// <summary>
	/// Holds only root category ids, since InitializeCategories is the only code that adds to it.
	/// </summary>
	protected Dictionary<string, CatalogueCategory> categoryDictionary = new Dictionary<string, CatalogueCategory>();
	protected CatalogueCategory selectedCategory;

	protected List<CatalogueTabButton> catalogueTabButtons = new List<CatalogueTabButton>();
	protected CatalogueTabButton selectedButton;
	protected UIGrid tabGrid;

	protected Item selectedItem;

	protected Vector3 badgeOffset = new Vector3(0.0f, 0.0f, -10.0f);
	protected GiftButton giftButton;

	/// <summary>
	/// Target of all in-app purchases and converters; null until InitializeCategories meets content
	/// of type Currency.
	/// </summary>
	protected CatalogueCategory currencyCategory;

	protected bool checkFilled = true;


	// Properties
	public CataloguePreviousButton PreviousButton { get { return previousButton; } }
	public List<CatalogueCategory> Categories { get { return categories; } }
	public Dictionary<string, CatalogueCategory> CategoryDictionary { get { return categoryDictionary; } }
	public CatalogueCategory SelectedCategory { get { return selectedCategory; } }
	public List<CatalogueTabButton> CatalogueTabButtons { get { return catalogueTabButtons; } }
	public CatalogueCategory CurrencyCategory { get { return currencyCategory; } }

	public override void InitializeBase() {
		base.InitializeBase();

		cachedTransforms.Add("TabGrid", CachedTransform.FindChild("Content/TabPanel/Grid"));
		tabGrid = cachedTransforms["TabGrid"].GetComponent<UIGrid>();

		previousButton = CachedTransform.FindChild("Content/Previous/PreviousButton").GetComponent<CataloguePreviousButton>();
		// The gift button is initialized with the Store source, and UpdateSelectedItem refreshes
		// it on every selection change.
		previousButton.InitializeBase();

		giftButton = CachedTransform.FindChild("Content/Anchor_TopRight/GiftButton").GetComponent<GiftButton>();
		giftButton.InitializeBase(GiftButton.Sources.Store);

		UpdateDragCamera(dragCamera);
    }

	public override void UpdateResolution() {
		UpdateDragCamera(dragCamera);
        // Only pooled objects that are currently enabled recompute their visibility.
        scrollViewList.ObjectPool.HandleAction(o => o.Enabled, o => o.UpdateVisibility());
	}

    public void InitializeObjects() {
		// Sorting and pruning come before button creation, so the tab count is taken from the
		// pruned tree.
		SortLists();
		categories.HandleAction(c => RemoveEmptyCategories(c));
		categories.HandleAction(c => InitializeStoreFronts(c));

		// One button per tab slot, sized to the largest sibling group: for 4 root categories where
		// one has 6 subcategories, 6 buttons are made; if none has more than 4, 4 are made.
		InitializeObjects<CatalogueTabButton>(catalogueTabButtons, GetHighestTabCount(categories, categories.Count), catalogueTabButtonPrefab, cachedTransforms["TabGrid"], badgeOffset);
		catalogueTabButtons.HandleAction(b => b.Initialize(this));
	}

	public virtual void InitializeCategories(CatalogueContent content) {
		// Disabled content gets no category at all. A repeated category id throws from
		// Dictionary.Add, and if several Currency contents exist the last one becomes
		// currencyCategory.
		foreach (CatalogueContent c in content.Content.FindAll(c => c.IsEnabled)) {
			CatalogueCategory category = new CatalogueCategory(c);
			categories.Add(category);
			categoryDictionary.Add(category.ID, category);
			if (c.ContentType == CatalogueContent.ContentTypes.Currency) {
				currencyCategory = category;
			}
		}
	}

	public void AddItem(Item item) {
		// Items whose current stage isn't purchasable, or that match no category, are dropped
		// without notice.
		if (item.CurrentStage.Purchasable) {
			CatalogueCategory category = GetCategory(item);
			if (category != null) {
				category.Items.Add(item);
				// An item links back to its category through the outfit field when the stage has
				// outfit data, and through the catalogue field otherwise.
				if (item.CurrentStage.OutfitData != null) {
					item.CurrentStage.StoreData.LinkedOutfitCategory = category;
				}
				else {
					item.CurrentStage.StoreData.LinkedCatalogueCategory = category;
				}
			}
		}
	}

	public void AddInAppPurchases(InAppPurchase inAppPurchase) {
		// Only gem and pearl products are kept; this needs currencyCategory to have been set by
		// InitializeCategories.
		if (inAppPurchase.ProductType == InAppPurchase.ProductTypes.Gems || inAppPurchase.ProductType == InAppPurchase.ProductTypes.Pearls) {
			currencyCategory.InAppPurchases.Add(inAppPurchase);
		}
	}

	public void AddCurrencyConverter(CurrencyConverter currencyConverter) {
		currencyCategory.Converters.Add(currencyConverter);
	}

	private void SortLists() {
		foreach (CatalogueCategory category in categories) {
			category.SortList(true);
		}
	}

	private void RemoveEmptyCategories(CatalogueCategory category) {
		// Removes inactive subcategories at every depth. After RemoveAt the next entry shifts
		// down, so i is stepped back to recheck that index: for [A inactive, B active], A is
		// removed, i goes to -1 and then 0, and B is visited. Root categories themselves are never
		// removed.
		for (int i = 0; i < category.Subcategories.Count; i++) {
			if (!category.Subcategories[i].IsActive) {
				category.Subcategories.RemoveAt(i);
				i--;
			}
			else {
				RemoveEmptyCategories(category.Subcategories[i]);
			}
		}
	}

	private void InitializeStoreFronts(CatalogueCategory category) {
		if (category.Type == CatalogueContent.ContentTypes.StoreFront) {
			// A storefront is initialized with its parent category, and its subcategories are
			// visited after it, depth first.
			category.Content.StoreFront.Initialize(this, category.ParentCategory);
		}
		category.Subcategories.HandleAction(c => InitializeStoreFronts(c));
	}

	/// <summary>
	/// Appends matching items into the caller's list, depth first, and returns that same list.
	/// </summary>
	public List<Item> GetAllItems(List<Item> items, List<CatalogueCategory> categories, Predicate<Item> isMatch) {
		foreach (CatalogueCategory category in categories) {
			category.Items.HandleAction(isMatch, i => items.Add(i));
			GetAllItems(items, category.Subcategories, isMatch);
		}
		return items;
	}

	public void FocusCurrency() {
		// resetCatalogue is true, so the tab row is rebuilt for the currency category's level
		// before its button is looked up.
		UpdateCategory(currencyCategory, null, true);
		UpdateSelection(catalogueTabButtons.Find(b => b.Category == currencyCategory));
	}

	public void UpdateSelection(CatalogueTabButton selectedButton) {
		UpdateSelectionWithFocus(selectedButton, null);
	}

	public virtual void UpdateSelectionWithFocus(CatalogueTabButton selectedButton, Item focusedItem) {
		// A repeated click on the same button is ignored unless an item to focus is given. A null
		// button only deselects the old one.
		if (this.selectedButton != selectedButton || focusedItem != null) {
			if (this.selectedButton != null) {
				this.selectedButton.UpdateSelected(false);
			}
			this.selectedButton = selectedButton;
			if (this.selectedButton != null) {
				this.selectedButton.UpdateSelected(true);
				UpdateCategory(this.selectedButton.Category, focusedItem);
			}
		}
	}

	public void UpdateTabs(List<CatalogueCategory> categories, bool resetCatalogue = false) {
		// Every button is disabled first, so slots beyond the new category count stay hidden.
		catalogueTabButtons.HandleAction(c => c.Disable());
        if (categories.IsFilled()) {
            // The category at index i goes to button i, which needs at least as many buttons as
            // categories; InitializeObjects sizes the buttons for this.
            categories.HandleAction(c => catalogueTabButtons[categories.IndexOf(c)].UpdateCategory(c, true));
            // Selecting the first button has an effect only when it differs from the current
            // selectedButton; otherwise the category already chosen stays.
            UpdateSelection(catalogueTabButtons[0]);
		    tabGrid.Reposition();
        }
	}

	public virtual void UpdateSelectedItem(Item selectedItem, CatalogueBadge badge = null) {
		// The previous item's flag and badge are cleared first; GetBadge returns null unless a
		// subclass overrides it.
		if (this.selectedItem != null) {
			this.selectedItem.IsSelected = false;
			CatalogueBadge lastBadge = GetBadge(this.selectedItem.ID);
			if (lastBadge != null) {
				lastBadge.ItemBadge.UpdateSelected(false);
			}
		}
		this.selectedItem = selectedItem;
		if (this.selectedItem != null) {
			this.selectedItem.IsSelected = true;
			if (badge != null) {
				// The badge decides which currency the item is bought with. The gift button is
				// refreshed even when badge is null.
				this.selectedItem.SelectedCurrency = badge.ItemBadge.CurrencyType;
				badge.ItemBadge.UpdateSelected(true);
			}
		}
		giftButton.UpdateButtonWithBadge(badge);
	}

	public virtual List<ScrollViewObject<CatalogueBadge>> GetBadges(string id) {
		return null;
	}

	public virtual CatalogueBadge GetBadge(string id) {
		return null;
	}

	public CatalogueCategory UpdateCategory(ItemCategoryData itemCategoryData) {
		// The category is looked up twice with the same data; the result is null when no category
		// matches, and UpdateCategory then clears the selection.
		CatalogueCategory catalogueCategory = GetCategory(itemCategoryData);
		UpdateCategory(GetCategory(itemCategoryData));
		return catalogueCategory;
	}

	public void RefreshCurrentCategory(Item focusedItem = null) {
		if (selectedCategory == null) {
			return;
		}

		CatalogueCategory nextCategory = GetTargetCategory(selectedCategory.ParentCategory);
		// The previous button is hidden with an empty id on the first root category unless it is a
		// storefront with a set open; otherwise it points to the category GetTargetCategory picks.
		previousButton.UpdateButton(selectedCategory == categories.First() && (!selectedCategory.Content.IsStoreFront || selectedCategory.Content.StoreFront.SelectedSet == null) ? string.Empty : nextCategory.ID, false);

		selectedCategory.SortList(false);
		scrollViewList.Reset();
		HandleCategory(selectedCategory, focusedItem);
		// The list contents are refreshed only after the tab has been initialized.
		if (initialized) {
			scrollViewList.RefreshContent(0);
		}
	}

	public void UpdateCategory(CatalogueCategory selectedCategory, Item focusedItem = null, bool resetCatalogue = false, bool resetSet = true) {
		// Leaving a storefront with an open set closes the set and drops the category's item list.
		if (resetSet && this.selectedCategory != null && this.selectedCategory.Content.StoreFront != null && this.selectedCategory.Content.StoreFront.SelectedSet != null) {
			this.selectedCategory.Content.StoreFront.SelectedSet = null;
			this.selectedCategory.Items = null;
		}

		this.selectedCategory = selectedCategory;
		if (this.selectedCategory != null) {

			// A category with subcategories shows those as tabs. A leaf rebuilds the row from its
			// siblings, or from the roots, only when the first button belongs to a different
			// parent or resetCatalogue is set; otherwise the current row stays.
			if (this.selectedCategory.Subcategories.IsFilled()) {
				UpdateTabs(this.selectedCategory.Subcategories);
			}
			else if (catalogueTabButtons.First().Category.ParentCategory != this.selectedCategory.ParentCategory || resetCatalogue) {
				List<CatalogueCategory> newcategories = (this.selectedCategory.ParentCategory == null ? categories : this.selectedCategory.ParentCategory.Subcategories);
				UpdateTabs(newcategories, (newcategories != categories && resetCatalogue));
			}
			
			RefreshCurrentCategory(focusedItem);
		}
	}

	public virtual void HandleCategory(CatalogueCategory selectedCategory, Item focusedItem = null) {
		// Switches on the field set by UpdateCategory. Only Currency and StoreFront categories are
		// handled here; other types add nothing to the list.
		switch (this.selectedCategory.Type) {
			case CatalogueContent.ContentTypes.Currency:
				AddCurrency();
				break;
			case CatalogueContent.ContentTypes.StoreFront:
				// A storefront with an open set lists that set's items; without one it is
				// refreshed and each of its sets is inserted.
				if (this.selectedCategory.Content.StoreFront.SelectedSet != null) {
					HandleItems(this.selectedCategory.Items, focusedItem, true);
				}
				else {
					this.selectedCategory.Content.StoreFront.Update(this, this.selectedCategory.ParentCategory);
					foreach (CatalogueStoreFrontSet set in this.selectedCategory.Content.StoreFront.Sets.List) {
						InsertStoreFront(set);
                    }
				}
				break;
		}
	}

	public virtual void HandleItems(List<Item> items, Item focusedItem = null, bool isStoreFrontCollection  = false) {
	}

	protected void AddCurrency() {
		// The analytics event fires each time the currency category is shown.
		Manager<AnalyticsManager>.Instance.PlayerSeesIap();
		// Converters appear only when pearls are active in the build, and they are appended before
		// the in-app purchases.
		if (BuildProfile.Instance.PearlsActive) {
			foreach (CurrencyConverter converter in selectedCategory.Converters) {
				AddConverter(converter);
			}
		}
		foreach (InAppPurchase inAppPurchase in selectedCategory.InAppPurchases) {
			AddInAppPurchase(inAppPurchase);
		}
    }

	protected void AddConverter(CurrencyConverter converter) {
		InsertConverter(scrollViewList.Count, converter);
	}

	protected virtual void InsertConverter(int index, CurrencyConverter converter) {
	}

	protected virtual void InsertStoreFront(CatalogueStoreFrontSet set) {
	}


    protected void AddInAppPurchase( InAppPurchase inAppPurchase, bool isVIP = false) {
	    // Ad-rewarded purchases are skipped while no rewarded video is available; every other
	    // purchase is appended at the end of the list.
	    if ( inAppPurchase.PurchaseType == InAppPurchase.PurchaseTypes.Ad ) {
		    if ( !Manager<AdvertisementManager>.Instance.HasRewardedVideo(false, false, false) ) {
			    return;
		    }
	    }
        InsertInAppPurchase( scrollViewList.Count, inAppPurchase, isVIP );
    }

    protected virtual void InsertInAppPurchase(int index, InAppPurchase inAppPurchase, bool isVIP = false) {
    }

	public void PreviousCategory() {
		CatalogueCategory parentCategory = selectedCategory != null ? selectedCategory.ParentCategory : null;
		// When the parent is a storefront with an open set, going back only closes that set and
		// redraws the current category.
		if (parentCategory != null && parentCategory.Content.StoreFront != null && parentCategory.Content.StoreFront.SelectedSet != null) {
			parentCategory.Content.StoreFront.SelectedSet = null;
			parentCategory.Items = null;
			RefreshCurrentCategory();
		}
		else if (selectedCategory != categories[0] || CataloguePreviousButton.FocusedItem != null) {
			CatalogueCategory targetCategory = GetTargetCategory(parentCategory);
			bool resetStoreFront = targetCategory.Content.IsStoreFront;
			UpdateCategory(targetCategory, null, resetStoreFront);
		}
	}

	private CatalogueCategory GetTargetCategory(CatalogueCategory parentCategory) {
		// Tried in order: first the parent's first subcategory when it is a storefront and the
		// current category isn't; then the current category when it is a storefront with a set
		// open; then the parent if it has purchasable objects, else the first sibling of the
		// parent, else the first root. For example, a leaf whose parent has no purchasable objects
		// and no parent of its own leads to categories[0].
		CatalogueCategory category = (parentCategory != null && !selectedCategory.Content.IsStoreFront && parentCategory.Subcategories.First().Content.IsStoreFront ? parentCategory.Subcategories.First() : null);
		if (category == null) {
			category = (selectedCategory.Content.IsStoreFront && selectedCategory.Content.StoreFront.SelectedSet != null ? selectedCategory : null);
		}
		if (category == null) {
			category = (parentCategory != null && parentCategory.PurchasableObjects.IsPositive() ? parentCategory : parentCategory != null && parentCategory.ParentCategory != null ? parentCategory.ParentCategory.Subcategories.First() : categories[0]);
		}
		return category;
	}

	public CatalogueCategory GetCategory(string id) {
		return GetCategory(id, categories);
	}

	private CatalogueCategory GetCategory(Item item) {
		foreach (CatalogueCategory category in categories) {
			// Searches the roots in list order and returns the first non-null result from
			// CatalogueCategory.GetCategory.
			CatalogueCategory searchCategory = category.GetCategory(item);
			if (searchCategory != null) {
				return searchCategory;
            }
		}
		return null;
	}

	public CatalogueCategory GetCategory(ItemCategoryData itemCategoryData) {
		foreach (CatalogueCategory category in categories) {
			CatalogueCategory searchCategory = category.GetCategory(itemCategoryData);
			if (searchCategory != null) {
				return searchCategory;
			}
		}
		return null;
	}

	private CatalogueCategory GetCategory(string id, List<CatalogueCategory> categories) {
		foreach (CatalogueCategory category in categories) {
			CatalogueCategory searchCategory = category.GetCategory(id);
			if (searchCategory != null) {
				return searchCategory;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the largest subcategory count anywhere in the tree, starting from the given floor.
	/// For example, with a floor of 3, a root with 5 subcategories and one of those with 7 gives 7.
	/// </summary>
	private int GetHighestTabCount(List<CatalogueCategory> categories, int maxTabs = 0) {
		foreach (CatalogueCategory category in categories) {
			if (category.Subcategories.Count > maxTabs) {
				maxTabs = category.Subcategories.Count;
			}
			if (category.Subcategories.IsFilled()) {
				maxTabs = GetHighestTabCount(category.Subcategories, maxTabs);
			}
		}
		return maxTabs;
	}

	public override void Clear() {
		base.Clear();
		// The tab row is rebuilt at root level before the first root category is selected, so the
		// view always restarts from the top.
		UpdateTabs(categories, true);
		UpdateCategory(categories[0]);
	}
}
