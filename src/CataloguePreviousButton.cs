/*
 * Drives the catalogue's "previous" button. Its three static fields hold the focused item,
 * category and set, which every instance and static caller share. UpdateButton shows or hides the
 * button and picks its icon. The icon is the focused item if there is one, otherwise the category
 * mesh. Previous first tries Focus, which returns to the focused item and clears the shared focus.
 * Only when no item is focused does it step the linked store tab back one category.
 */
using UnityEngine;

public class CataloguePreviousButton : UIObject
{
	#region Variables (backing)

	/// <summary>
	/// Static, so a focus set from anywhere is seen by every instance; ResetPrevious always clears
	/// this together with the category and set.
	/// </summary>
	private static Item focusedItem = null;

	#endregion


	#region Variables (serialized)

	[SerializeField]
	private UIObject linkedStoreTab;

	#endregion


	#region Variables (static)

	private static CatalogueCategory focusedCategory;
	private static CatalogueStoreFrontSet focusedSet;

	#endregion


	#region Variables (cached)

	//Mesh
	private MeshFilter cachedMeshFilter;
	private Renderer cachedRenderer;
	private Material[] baseMaterials;

	#endregion


	#region Properties

	public static Item FocusedItem { get { return focusedItem; } set { focusedItem = value; } }
	public static CatalogueCategory FocusedCategory { get { return focusedCategory; } set { focusedCategory = value; } }
	public static CatalogueStoreFrontSet FocusedSet { get { return focusedSet; } set { focusedSet = value; } }

	#endregion


	#region UIElement Functions

	/// <summary>
	/// Expects the hierarchy Active/ObjectHolder/Object. baseMaterials is captured once so
	/// UpdateIcon(string) can restore it after an item's materials have replaced it.
	/// </summary>
	public override void InitializeBase()
	{
		base.InitializeBase();

		//Cache
		cachedTransforms.Add("Active", CachedTransform.FindChild("Active"));
		cachedTransforms.Add("Inactive", CachedTransform.FindChild("Inactive"));

		cachedTransforms.Add("ObjectHolder", CachedTransform.FindChild("Active/ObjectHolder"));
		cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));

		//Cache Components
		cachedMeshFilter = cachedTransforms["ObjectHolder"].FindChild("Object").GetComponent<MeshFilter>();
		cachedRenderer = cachedTransforms["ObjectHolder"].FindChild("Object").GetComponent<Renderer>();
		baseMaterials = cachedRenderer.sharedMaterials;

		//Initialize
		InitializeHeads();
	}

	public void UpdateButton(string targetCategory, bool resetStatic = false)
	{
		// Clearing first means the rest of the method sees no focused item and shows only the
		// category.
		if(resetStatic)
			ResetPrevious();

		// Active when either a category is given or an item is focused.
		bool active = IsActive(targetCategory);

		//Update
		cachedTransforms["Active"].gameObject.SetActive(active);
		cachedTransforms["Inactive"].gameObject.SetActive(!active);

		UpdateHeads(FocusedItem);

		// A focused item takes priority over the category icon.
		if(FocusedItem != null)
			UpdateIcon(FocusedItem);
		else
			UpdateIcon(targetCategory);
	}

	public void UpdateIcon(string targetCategory)
	{
		cachedTransforms["Object"].ResetLocal();
		cachedTransforms["ObjectHolder"].localEulerAngles = Vector3.zero;

		// A null or empty category leaves the mesh empty instead of looking one up.
		cachedMeshFilter.sharedMesh = string.IsNullOrEmpty(targetCategory) ? null : GameResources.Categories[targetCategory];
		cachedRenderer.sharedMaterials = baseMaterials;
	}

	public void UpdateIcon(Item item)
	{
		cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
		// Item icons are turned 180 degrees about Y, while category icons keep a zero rotation.
		cachedTransforms["ObjectHolder"].localEulerAngles = new Vector3(0, 180, 0);

		item.UpdateMesh(cachedMeshFilter);
		item.UpdateMaterials(cachedRenderer);
	}

	private bool IsActive(string targetCategory)
	{
		return (!string.IsNullOrEmpty(targetCategory) || focusedItem != null);
	}

	public void Previous()
	{
		// Focus returns true only when an item was focused. Only otherwise does the tab go back a
		// category, so the linked tab must be a StoreTab<CatalogueBadge>.
		if(!Focus())
			((StoreTab<CatalogueBadge>)linkedStoreTab).PreviousCategory();
	}

	public static bool Focus()
	{
		if(focusedItem != null)
		{
			// Copied before ResetPrevious clears the statics, because the restore below still
			// needs the old values.
			Item focusedItemPrevious = focusedItem;
			CatalogueCategory focusedCategoryPrevious = focusedCategory;
			CatalogueStoreFrontSet focusedSetPrevious = focusedSet;

			ResetPrevious();

			// With a set, the tab is rebuilt step by step: category, tab selection, set, its
			// items, and a refresh on the item. Without a set, the item focuses itself.
			if(focusedSetPrevious != null)
			{
				// The inventory popup's selected tab must be a StoreTab<CatalogueBadge> here for
				// the calls below.
				StoreTab<CatalogueBadge> selectedTab = Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").SelectedTab as StoreTab<CatalogueBadge>;

				selectedTab.UpdateCategory(focusedCategoryPrevious, null, true, true);
				selectedTab.UpdateSelection(selectedTab.CatalogueTabButtons.Find(b => b.Category == focusedCategoryPrevious));
				selectedTab.SelectedCategory.Content.StoreFront.SelectedSet = focusedSetPrevious;
				selectedTab.SelectedCategory.Items = focusedSetPrevious.AvailableItems;
				selectedTab.RefreshCurrentCategory(focusedItemPrevious);
			}
			else
				focusedItemPrevious.FocusInCatalogue();

			return true;
		}

		return false;
	}

	public static void ResetPrevious()
	{
		focusedItem = null;
		focusedCategory = null;
		focusedSet = null;
	}

	#endregion
}
