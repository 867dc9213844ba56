/*
 * Shows a structure's puzzle: a grid of buttons mirroring the structure's PuzzlePieces flags, a
 * catalogue badge for buying puzzle-piece items, and the structure's puzzle object borrowed into
 * the popup. InitializeBase builds the widgets once. Enable creates the shop item on first use,
 * wires the badge's buy button to Purchase, and syncs the buttons and the piece count. Close hands
 * the puzzle object back. The item field set in Enable is the key that UpdateAmount, Purchase and
 * RemovePuzzleButton use to find owned pieces, so those calls need Enable to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PuzzlePopup : Popup
{
	[SerializeField]
	private GameObject catalogueBadgePrefab;
	[SerializeField]
	private GameObject puzzleButtonPrefab;
	private Structure structure;
	private UIGrid puzzleGrid;
	private List<PuzzleButton> puzzleButtons = new List<PuzzleButton>();
	private Item item;
	private CatalogueBadge puzzleBadge;
	private UILabel amountLabel;
	private LocalizedObject continueLocalizedObject;

	public Structure Structure
	{
		set
		{
			structure = value;
		}
	}

	public override void InitializeBase()
	{
		base.InitializeBase();
		cachedTransforms.Add("Grid", cachedTransforms["PopupPanel"].FindChild("Content/Grid"));
		cachedTransforms.Add("Badge", cachedTransforms["PopupPanel"].FindChild("Content/Badge"));
		cachedTransforms.Add("Object", cachedTransforms["PopupPanel"].FindChild("Content/Puzzle/Object"));
		amountLabel = cachedTransforms["PopupPanel"].FindChild("Content/Badge/Amount").GetComponent<UILabel>();
		continueLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton/Title").GetComponent<LocalizedObject>();
		puzzleGrid = cachedTransforms["Grid"].GetComponent<UIGrid>();
		// Creates nine buttons. Button i is paired with structure.PuzzlePieces[i] by its list
		// position in Enable and RemovePuzzleButton, so the grid order matters.
		InitializeObjects(puzzleButtons, 9, puzzleButtonPrefab, cachedTransforms["Grid"]);
		puzzleGrid.Reposition();
		puzzleBadge = InitializeObject(catalogueBadgePrefab, "PuzzleBadge", cachedTransforms["Badge"]) as CatalogueBadge;
		puzzleBadge.ItemBadge.IgnorePreview = true;
		// Every descendant of the badge is moved to layer 17, so the whole badge renders on one
		// layer.
		puzzleBadge.CachedTransform.GetAllChildrenAndSubChildren().ForEach(delegate(Transform t)
		{
			t.gameObject.layer = 17;
		});
	}

	public override void Enable()
	{
		base.Enable();
		// The badge keeps its item after the first Enable, so the item is created and the buy
		// button rewired only once per popup instance.
		if (puzzleBadge.ItemBadge.Item == null)
		{
			item = Manager<GameManager>.Instance.ItemSystem.CreateObject("PUZZLE_PIECE");
			item.CreateItemAppearence();
			// The pearl price is used when it is positive; otherwise the gem price is shown.
			if (item.CurrentStage.StoreData.ProcessedCataloguePearlPrice.IsPositive())
			{
				puzzleBadge.UpdateBadge(item, Currency.Types.Pearls, item.CurrentStage.StoreData.ProcessedCataloguePearlPrice);
			}
			else
			{
				puzzleBadge.UpdateBadge(item, Currency.Types.Gems, item.CurrentStage.StoreData.ProcessedCatalogueGemPrice);
			}
			// Points the first click handler of the badge's buy button at this popup's Purchase
			// method.
			puzzleBadge.ItemBadge.CachedTransforms["Front"].FindChild("Active/BuyButton").GetComponent<UIEventTrigger>().onClick[0].target = this;
			puzzleBadge.ItemBadge.CachedTransforms["Front"].FindChild("Active/BuyButton").GetComponent<UIEventTrigger>().onClick[0].methodName = "Purchase";
		}
		puzzleButtons.HandleAction(delegate(PuzzleButton p)
		{
			p.UpdateActive(structure.PuzzlePieces[puzzleButtons.IndexOf(p)]);
		});
		// The structure's puzzle object is reparented under the popup and reset locally; Close
		// moves it back beside the structure.
		structure.Data.PuzzleObject.parent = cachedTransforms["Object"];
		structure.Data.PuzzleObject.ResetLocal();
		structure.Data.PuzzleObject.gameObject.SetActive(true);
		UpdateAmount();
	}

	public override void Disable()
	{
		puzzleButtons.HandleAction(delegate(PuzzleButton b)
		{
			b.HandleComplete(false);
		});
		base.Disable();
	}

	public bool RemovePuzzleButton(PuzzleButton puzzleButton)
	{
		// Looks up one owned invisible item with the puzzle-piece ID. Without one, the slot is
		// left unchanged and false is returned.
		Item item = Manager<GameManager>.Instance.ItemSystem.Invisible.Objects.Find((Item i) => i.ID == this.item.ID);
		if (item != null)
		{
			structure.PuzzlePieces[puzzleButtons.IndexOf(puzzleButton)] = false;
			item.RemoveObject();
			HandleData.SaveGame();
			UpdateAmount();
			return true;
		}
		return false;
	}

	public void Purchase()
	{
		// Short-circuit order: pearls are tried first when priced. If that purchase returns false
		// or pearls are unpriced, gems are tried when priced. The count refreshes only after a
		// successful purchase.
		if ((item.CurrentStage.StoreData.ProcessedCataloguePearlPrice.IsPositive() && Manager<GameManager>.Instance.ItemSystem.PurchaseItem(item, Currency.Types.Pearls, item.CurrentStage.StoreData.ProcessedCataloguePearlPrice)) || (item.CurrentStage.StoreData.ProcessedCatalogueGemPrice.IsPositive() && Manager<GameManager>.Instance.ItemSystem.PurchaseItem(item, Currency.Types.Gems, item.CurrentStage.StoreData.ProcessedCatalogueGemPrice)))
		{
			UpdateAmount();
		}
	}

	public void UpdateAmount()
	{
		// Sums stacks across all owned invisible items matching the piece ID. For example, entries
		// of 3 and 2 stacks show "5".
		List<Item> list = Manager<GameManager>.Instance.ItemSystem.Invisible.Objects.FindAll((Item i) => i.ID == item.ID);
		int numberOfPieces = 0;
		if (list.IsFilled())
		{
			list.ForEach(delegate(Item p)
			{
				numberOfPieces += p.CurrentStage.InventoryData.Stacks;
			});
		}
		amountLabel.text = numberOfPieces.ToString();
		// Find returns a Unity object, whose implicit bool is true when any button is Enabled. The
		// label then reads CONTINUE, and SOLVE otherwise.
		continueLocalizedObject.UpdateLabel(puzzleButtons.Find((PuzzleButton p) => p.Enabled) ? "CONTINUE_BUTTON" : "SOLVE_BUTTON");
	}

	public void Continue()
	{
		// Upgrading starts only when no button is Enabled; the popup closes either way.
		if (!puzzleButtons.Find((PuzzleButton p) => p.Enabled))
		{
			structure.StartUpgrading();
		}
		Close();
	}

	public override void Close()
	{
		structure.Data.PuzzleObject.gameObject.SetActive(false);
		structure.Data.PuzzleObject.parent = structure.CachedTransform.parent;
		base.Close();
	}
}
