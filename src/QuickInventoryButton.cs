using UnityEngine;

/// <summary>
/// Quick inventory button.
/// </summary>
public class QuickInventoryButton : QuickButton {
	#region Main Methods
	/// <summary>
	/// Initializes the base.
	/// </summary>
	public override void InitializeBase() {
		// Call Base
		base.InitializeBase();
		cachedTransforms.Add("Selected", CachedTransform.FindChild("Selected"));
		cachedTransforms.Add("Gem", CachedTransform.FindChild("Gem"));
		cachedTransforms.Add("Pearl", CachedTransform.FindChild("Pearl"));
		amountLabel = CachedTransform.FindChild("Stacks").GetComponent<UILabel>();
	}

	/// <summary>
	/// Disable this instance.
	/// </summary>
	public override void Disable() {
		base.Disable();
	}

	/// <summary>
	/// Updates the button item.
	/// </summary>
	public override void UpdateButton(Item _item) {
		base.UpdateButton(_item);
		var isQuickPurchasable = item != null && item.IsQuickPurchasable;
		// A gem price above zero picks gems; otherwise pearls. For non-quick-purchasable items the
		// choice is unused, since both icons are hidden.
		Currency.Types currencyType = !isQuickPurchasable || item.CurrentStage.StoreData.ProcessedCatalogueGemPrice > 0 ? Currency.Types.Gems : Currency.Types.Pearls;
		cachedTransforms["Gem"].gameObject.SetActive(isQuickPurchasable && currencyType == Currency.Types.Gems);
		cachedTransforms["Pearl"].gameObject.SetActive(isQuickPurchasable && currencyType == Currency.Types.Pearls);
		// Selection is re-evaluated each time the item changes.
		UpdateSelected(Manager<MenuManager>.Instance.QuickInventory.SelectedButton == this);
	}
	
	/// <summary>
	/// Updates the button when selected.
	/// </summary>
	/// <param name="selected">If set to true selected.</param>
	public void UpdateSelected(bool selected) {
		cachedTransforms["Selected"].gameObject.SetActive(selected);

		if(item != null) {
			// The last argument is 0 when selected and 1 when deselected.
			Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectItem, item.ID, selected ? 0 : 1);
		}
	}

	/// <summary>
	/// Handles the button click event.
	/// </summary>
	public void SelectButton() {
		if(item != null) {
			// Selection is allowed while the player is active, or while inactive but fishing.
			if(!Manager<GameManager>.Instance.Player.IsInactive || Manager<GameManager>.Instance.Player.IsFishing) {
				Manager<MenuManager>.Instance.QuickInventory.UpdateSelection(this);
			}
		}
	}

	/// <summary>
	/// Updates the label.
	/// </summary>
	public override void UpdateLabel() {
		// The stack count depends on the quick inventory's current action.
		amountLabel.text = item.CurrentStage.InventoryData.HasStacks ? item.CurrentStage.InventoryData.EffectiveStacks(Manager<MenuManager>.Instance.QuickInventory.Action).ToString() : string.Empty;
	}
	#endregion
}
