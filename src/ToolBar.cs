/*
 * Tool mode bar for an item placed in the world. It owns purchase, pick-up and rotate buttons and
 * swaps visibility with the in-game equipment button. UpdateItem passes the item to all three
 * buttons and to the player's moving target. CheckPlacableItem runs the purchase button's space
 * check and then gains or loses focus depending on whether the item's centre is on screen. Losing
 * focus clears the moving target and marks rotate and pick-up inactive.
 */
using UnityEngine;

public class ToolBar : UIObject
{
	#region Variables (private)

	private bool hasFocus;
	private Item item;
	private ToolBarPurchaseButton purchaseButton;
	private ToolBarPickUpButton pickUpButton;
	private ToolBarRotateButton rotateButton;

	#endregion


	#region Properties

	public bool HasFocus { get { return hasFocus; } }
	public Item Item { get { return item; } }
	public ToolBarPurchaseButton PurchaseButton { get { return purchaseButton; } }
	public ToolBarPickUpButton PickupButton { get { return pickUpButton; } }
	public ToolBarRotateButton RotateButton { get { return rotateButton; } }

	#endregion


	#region UIElement Functions

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("CloseButton", CachedTransform.FindChild("CloseButton"));

		InitializeButton<ToolBarPurchaseButton>(ref purchaseButton, "Panel/Bar/Buttons/PurchaseButton");
		InitializeButton<ToolBarPickUpButton>(ref pickUpButton, "Panel/Bar/Buttons/PickUpButton");
		InitializeButton<ToolBarRotateButton>(ref rotateButton, "Panel/Bar/Buttons/RotateButton");
	}

	/// <summary>
	/// Each button is found by child path, fetched by its type and initialised right away.
	/// </summary>
	private void InitializeButton<T>(ref T button, string childPath) where T : UIObject
	{
		button = CachedTransform.FindChild(childPath).GetComponent(typeof(T)) as T;
		button.InitializeBase();
	}

	/// <summary>
	/// The tool bar and the equipment button are never enabled together.
	/// </summary>
	public override void Enable()
	{
		base.Enable();

		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Disable();
	}

	/// <summary>
	/// Clearing the item here also clears the player's moving target before the bar itself is
	/// disabled.
	/// </summary>
	public override void Disable()
	{
		Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Enable();
		UpdateItem(null);

		base.Disable();
	}

	public void UpdateItem(Item item)
	{
		Manager<GameManager>.Instance.Player.Controls.MovingTarget = item;

		purchaseButton.UpdateItem(item);
		pickUpButton.UpdateItem(item);
		rotateButton.UpdateItem(item);

		// Focus is assumed first; a null item or an off-screen check below can take it away again.
		hasFocus = true;

		// The tutorial is told when the item switches, meaning a previous item is replaced by null
		// or by one with another ID.
		if(this.item != null)
			if(item == null || this.item.ID != item.ID)
				Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ToolModeSwitchedItem);

		if(item == null)
			LoseFocus();

		// Assigned only after the comparison above, which needs the old item.
		this.item = item;

		CheckPlacableItem();
	}

	public void UpdateInformation()
	{
		purchaseButton.UpdateInformation();
	}

	public void CheckPlacableItem()
	{
		purchaseButton.CheckForFreeSpace();

		if(item != null)
			CheckOutOfScreen();
	}

	/// <summary>
	/// Focus changes only on a transition: focused and off screen loses focus, unfocused and on
	/// screen regains it.
	/// </summary>
	private void CheckOutOfScreen()
	{
		bool isOutsideScreen = Manager<GameManager>.Instance.CameraSystem.GameCamera.isWorldPointOutsideScreen(item.CenterPosition);

		if(hasFocus)
		{
			if(isOutsideScreen)
				LoseFocus();
		}
		else
		{
			if(!isOutsideScreen)
				GetFocus();
		}
	}

	/// <summary>
	/// Also clears the player's area indicators.
	/// </summary>
	public void LoseFocus()
	{
		Manager<GameManager>.Instance.Player.Controls.MovingTarget = null;

		rotateButton.UpdateInactive(true);
		pickUpButton.UpdateInactive(true);

		hasFocus = false;

		Manager<GameManager>.Instance.Player.AreaIndicators.ClearIndicators();
	}

	private void GetFocus()
	{
		Manager<GameManager>.Instance.Player.Controls.MovingTarget = item;

		rotateButton.UpdateInactive(false);
		pickUpButton.UpdateInactive(false);

		hasFocus = true;
	}

	public void Close()
	{
		Manager<MenuManager>.Instance.InGameMenu.MenuMode = InGameMenu.MenuModes.Default;
		Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.CloseToolMode);
	}


	#endregion
}
