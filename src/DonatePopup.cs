/*
 * Shows up to fifteen inventory items as badges so the player can pick one to donate to the
 * museum. The badges are built once at initialization. On each enable the badges are refilled if
 * needed and the first donatable item is selected. Donate records whether the museum accepted the
 * item. Cancelling or closing records Cancelled instead. On disable the recorded state is turned
 * into a line of the current dialog menu, so the outcome of the popup reaches the dialog as one of
 * three state names.
 */
using UnityEngine;
using System.Collections.Generic;

public class DonatePopup : Popup
{
	public enum DonateStates
	{
		Cancelled,
		Donated,
		Rejected
	}

	// Properties
	public DonateStates DonateState
	{
		get
		{
			return donateState;
		}
	}

	private ItemCollection collection
	{
		get
		{
			return Manager<GameManager>.Instance.ItemSystem.Inventory;
		}
	}

	// Fields
	[SerializeField] private GameObject itemBadgePrefab;
	private DonateStates donateState;
	private List<ItemBadge> itemBadges = new List<ItemBadge>();
	private UILabel nameLabel;
	private UILabel descriptionLabel;
	private ItemBadge selectionBadge;
	private UIGrid itemGrid;
	private ItemBadge selectedBadge;

	public override void InitializeBase ()
	{
		base.InitializeBase();
		cachedTransforms.Add("InformationPanel", cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel"));
		cachedTransforms.Add("InformationPanelBadge", cachedTransforms["InformationPanel"].FindChild("Badge"));
		cachedTransforms.Add("ItemGrid", cachedTransforms["PopupPanel"].FindChild("Content/Grid"));
		nameLabel = cachedTransforms["InformationPanel"].FindChild("Title").GetComponent<UILabel>();
		descriptionLabel = cachedTransforms["InformationPanel"].FindChild("Description").GetComponent<UILabel>();
		selectionBadge = InitializeObject(itemBadgePrefab, "SelectionBadge", cachedTransforms["InformationPanelBadge"], Vector3.zero) as ItemBadge;
		itemGrid = cachedTransforms["ItemGrid"].GetComponent<UIGrid>();
		// Exactly fifteen badges are made, matching the fifteen slots the refill loop in
		// UpdateInventory fills.
		this.InitializeObjects(itemBadges, 15, itemBadgePrefab, cachedTransforms["ItemGrid"]);
		// Each badge gets its position in the list as its index.
		itemBadges.ForEach(delegate(ItemBadge i) { i.Initialize(itemBadges.IndexOf(i), this); });
		itemGrid.Reposition();
	}

	public override void Enable ()
	{
		base.Enable ();
		UpdateInventory();
		// The state is reset after the inventory refresh, so every visit starts as Cancelled until
		// Donate overwrites it.
		donateState = DonateStates.Cancelled;
	}

	public override void Disable ()
	{
		base.Disable ();
		// Passing null deselects the badge but leaves the information panel showing the last item.
		UpdateSelection(null);
		(Manager<MenuManager>.Instance.Menus.Current as DialogMenu).Dialog.SetDialog(Dialog.DialogTypes.Donate, donateState.ToString(), DialogData.DialogDataTypes.Dialog);
		(Manager<MenuManager>.Instance.Menus.Current as DialogMenu).UpdateDialog((Manager<MenuManager>.Instance.Menus.Current as DialogMenu).Dialog.CurrentLine);
	}

	public void UpdateInventory()
	{
		// The badges are rebuilt only when the inventory reports a change or another UI drew it
		// last. Otherwise the existing badges are reused as they are.
		if (collection.Changed || collection.LastUI != this)
		{
			itemBadges.ForEach(delegate(ItemBadge b) { b.UpdateBadge(); });

			for (int i = 0; i < 15; i++)
			{
				if (collection.Objects.Count > i)
				{
					// Each item goes to the first badge whose Free is true. Non-donatable items
					// are still shown, but are flagged by the second argument.
					itemBadges.Find(delegate(ItemBadge b) { return b.Free; }).UpdateBadge(collection.Objects[i], !collection.Objects[i].CurrentStage.IsDonatable, true, 1);
				}
			}
			
			collection.Changed = false;
			collection.LastUI = this;
		}

		// Find returns null when no badge holds a donatable item, which leaves nothing selected.
		UpdateSelection(itemBadges.Find(delegate(ItemBadge b) { return IsCollectable(b); }));
	}

	public bool IsCollectable(ItemBadge badge)
	{
		return badge.Occupied && badge.Item.CurrentStage.IsDonatable;
	}

	public void UpdateSelection(ItemBadge _selectedBadge)
	{
		// Reselecting the current badge does nothing.
		if (selectedBadge != _selectedBadge)
		{
			if (selectedBadge != null)
			{
				selectedBadge.UpdateSelected(false);
			}
			
			selectedBadge = _selectedBadge;
			
			if (selectedBadge != null)
			{
				selectedBadge.UpdateSelected(true);
				selectionBadge.UpdateBadge(selectedBadge.Item, !selectedBadge.Item.CurrentStage.IsDonatable, true, 1);
				nameLabel.text = selectedBadge.Item.LocalizedDisplayName;
				descriptionLabel.text = selectedBadge.Item.LocalizedDescription;
			}
		}
	}

	public void Donate()
	{
		// The museum's answer decides the state: true gives Donated, and false gives Rejected.
		donateState = Manager<GameManager>.Instance.MuseumSystem.Donate(selectedBadge.Item) == true? DonateStates.Donated : DonateStates.Rejected;
		
		if (donateState == DonateStates.Donated)
		{
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Donate, Objective.UpdateTypes.Add, selectedBadge.Item);
		}
		
		// This calls base.Close directly because the Close override would reset the state to
		// Cancelled and lose the result that Disable reports.
		base.Close();
	}

	public override void Close ()
	{
		donateState = DonateStates.Cancelled;
		base.Close();
	}
}
