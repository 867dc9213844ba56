/*
 * Shows one category tab in a catalogue store tab. Each tab has a default and a selected child
 * that share the same category mesh. UpdateCategory enables the tab or disables it. SelectTab
 * clears the previous-button focus and passes this tab to the owning store tab.
 */
using UnityEngine;

public class CatalogueTabButton : UIObject 
{
	#region Variables (private)

	private StoreTab<CatalogueBadge> assignedUI;
	private CatalogueCategory category;

	private MeshFilter cachedMeshFilterDefault;
	private MeshFilter cachedMeshFilterSelected;

	#endregion


	#region Properties

	public CatalogueCategory Category { get { return category; } }

	#endregion


	#region UIElement Functions

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Default", CachedTransform.FindChild("Default"));
		cachedTransforms.Add("Selected", CachedTransform.FindChild("Selected"));

		cachedMeshFilterDefault = cachedTransforms["Default"].FindChild("Object").GetComponent<MeshFilter>();
		cachedMeshFilterSelected = cachedTransforms["Selected"].FindChild("Object").GetComponent<MeshFilter>();
	}

	public void Initialize<T>(StoreTab<T> assignedUI) where T : UIObject
	{
		// Only a StoreTab<CatalogueBadge> is kept; for any other T the as-cast stores null.
		this.assignedUI = assignedUI as StoreTab<CatalogueBadge>;
	}

	public void UpdateCategory(CatalogueCategory category, bool checkFilled = false)
	{
		this.category = category;

		// A null category disables the tab. With checkFilled, an inactive category disables it
		// too. Otherwise the mesh is set and the tab enabled.
		if(category != null && (!checkFilled || category.IsActive))
		{
			UpdateMesh(category.ID);

			Enable();
		}
		else
			Disable();
	}

	public void SelectTab()
	{
		// Picking a tab by hand drops any focused item, so the previous button then steps back by
		// category.
		CataloguePreviousButton.ResetPrevious();

		assignedUI.UpdateSelection(this);
	}

	public void UpdateMesh(string id)
	{
		cachedMeshFilterDefault.sharedMesh = GameResources.Categories[id];
		cachedMeshFilterSelected.sharedMesh = GameResources.Categories[id];
	}

	public void UpdateSelected(bool selected)
	{
		// Exactly one of the two children is visible at a time.
		cachedTransforms["Default"].gameObject.SetActive(!selected);
		cachedTransforms["Selected"].gameObject.SetActive(selected);
	}


	#endregion
}
