/*
 * Adds an equipment highlight and a stamina label on top of the quick button. UpdateButton lets
 * the base store the item and fill the label, then shows the highlight for an equipped or
 * suggested item. UpdateEquipment either equips a suggested item directly or passes this button to
 * the quick equipment menu.
 */
using UnityEngine;

/// <summary>
/// Quick equipment button.
/// </summary>
public class QuickEquipmentButton : QuickButton {
	#region Main Methods
	/// <summary>
	/// Initializes the base.
	/// </summary>
	public override void InitializeBase() {
		// Call Base
		base.InitializeBase();
		cachedTransforms.Add("Highlight", CachedTransform.FindChild("Highlight"));
		cachedTransforms.Add("Unequip", CachedTransform.FindChild("Highlight/Unequip"));
		cachedTransforms.Add("Suggested", CachedTransform.FindChild("Highlight/Suggested"));
		// The base class leaves amountLabel unset, so this assignment has to happen before any
		// UpdateButton call.
		amountLabel = CachedTransform.FindChild("Stamina").GetComponent<UILabel>();
	}

	/// <summary>
	/// Updates the button item.
	/// </summary>
	public override void UpdateButton(Item _item) {
		// The base stores the item and calls UpdateLabel before the highlight flags below read
		// that item.
		base.UpdateButton(_item);
		
		bool isEquipped = item != null && item.CurrentStage.EquipmentData.Equiped;
		// Suggested requires not equipped, so Unequip and Suggested are never shown together.
		bool isSuggested = item != null && !item.CurrentStage.EquipmentData.Equiped && item == Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem;
		cachedTransforms["Highlight"].gameObject.SetActive(isEquipped || isSuggested);
		cachedTransforms["Unequip"].gameObject.SetActive(isEquipped);
		cachedTransforms["Suggested"].gameObject.SetActive(isSuggested);
	}
	
	/// <summary>
	/// Updates the equipment.
	/// </summary>
	public void UpdateEquipment() {
		// Nothing happens for an empty slot or while the player is inactive.
		if(item != null && !Manager<GameManager>.Instance.Player.IsInactive) {
			if(item == Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem && item.CurrentStage.EquipmentData.UseIfSuggested) {
				// A suggested item marked UseIfSuggested is equipped at once through the in-game
				// equipment button's coroutine.
				Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.StartCoroutine(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.EquipItem(item));
			}
			else {
				Manager<MenuManager>.Instance.QuickEquipment.UpdateEquipment(this);
			}
		}
	}

	/// <summary>
	/// Updates the label.
	/// </summary>
	public override void UpdateLabel() {
		bool isStamina = item != null && !item.CurrentStage.EquipmentData.Equiped && item == Manager<MenuManager>.Instance.QuickEquipment.SuggestedItem;
		// A suggested item that is not equipped gets a left-aligned label. Every other item gets a
		// centred one.
		amountLabel.pivot = isStamina ? UIWidget.Pivot.Left : UIWidget.Pivot.Center;
		// Stamina text appears only for an item that has stamina and is not equipped.
		amountLabel.text = item.CurrentStage.EquipmentData.HasStamina && !item.CurrentStage.EquipmentData.Equiped ? item.CurrentStage.EquipmentData.StaminaData.Stamina.ToString() : string.Empty;
	}
	#endregion
}
