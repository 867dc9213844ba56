using UnityEngine;

/// <summary>
/// Inventory button.
/// </summary>
public class InventoryButton : UIObject {
	#region Main Attributes
	/// <summary>
	/// The custom icon.
	/// </summary>
	private bool customIcon;

	/// <summary>
	/// The quick inventory.
	/// </summary>
	private QuickInventory quickInventory;

	/// <summary>
	/// The item shown as custom icon.
	/// </summary>
	private Item item;

	/// <summary>
	/// The mesh filter.
	/// </summary>
	private MeshFilter cachedMeshFilter;
	#endregion

	#region Properties
	/// <summary>
	/// Gets the quick inventory.
	/// </summary>
	/// <value>The quick inventory.</value>
	public QuickInventory QuickInventory {
		get {
			return quickInventory;
		}
	}
	#endregion

	#region Main Methods
	/// <summary>
	/// Initializes the properties of the button.
	/// </summary>
	public override void InitializeBase() {
		// Call Base
		base.InitializeBase();
		// Icon and Pouch are alternatives: exactly one of the two is shown by UpdateIcon.
		cachedTransforms.Add("Icon", CachedTransform.FindChild("Inventory/Icon"));
		cachedTransforms.Add("Pouch", CachedTransform.FindChild("Inventory/Pouch"));
		// Assumes the Icon child exists; a missing child throws here.
		cachedMeshFilter = cachedTransforms["Icon"].GetComponent<MeshFilter>();

		// The quick inventory is optional and stays null when the child is absent.
		if(CachedTransform.FindChild("QuickInventory") != null) {
			quickInventory = CachedTransform.FindChild("QuickInventory").GetComponent<QuickInventory>();
			quickInventory.InitializeBase();
		}
	}

	/// <summary>
	/// Updates the icon.
	/// </summary>
	/// <param name="_item">Item.</param>
	public void UpdateIcon(Item _item) {
		item = _item;
		// A custom icon needs the intro tutorial to be finished, a linked catalogue or outfit
		// category, and a purchasable item.
		customIcon = !Manager<TutorialManager>.Instance.IntroTutorial && item != null && (item.LinkedCatalogueCategory != null || item.LinkedOutfitCategory != null) && item.Data.IsPurchasable(false, false, false, false);

		cachedTransforms["Icon"].gameObject.SetActive(customIcon);
		cachedTransforms["Pouch"].gameObject.SetActive(!customIcon);
		
		if(customIcon) {
			// The catalogue category wins when both are linked; its ID must be a key in
			// GameResources.Categories.
			cachedMeshFilter.sharedMesh = item.LinkedCatalogueCategory != null ? GameResources.Categories[item.LinkedCatalogueCategory.ID] : GameResources.Categories[item.LinkedOutfitCategory.ID];
		}
	}

	/// <summary>
	/// Opens the inventory.
	/// </summary>
	public void OpenInventory() {
		// With a custom icon the button focuses that item in the catalogue instead of opening the
		// inventory, and no tutorial condition fires.
		if(customIcon) {
			item.FocusInCatalogue();
		}
		else {
			Manager<MenuManager>.Instance.Set<Popup>("InventoryPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenInventory);
		}
	}
	#endregion
}
