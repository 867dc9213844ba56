/*
 * Tutorial step part that opens or closes popups, messages and the two quick menus in sequence.
 * Each configured element is described by the same index in three parallel lists of action, type
 * and ID, and the editor helpers append or remove one entry in all three at once so the lists stay
 * aligned. Execute walks the entries in order, looks popups and messages up by ID through
 * MenuManager, and then runs the base step logic.
 */
using System.Collections.Generic;

public class TutorialStepPartHandleUI : TutorialStepExecutePart
{
	public enum UIAction
	{
		Open,
		Close,
		Hide,
		Show
	}

	public enum UIType
	{
		Popup,
		Message,
		Menu,
		UIElement,
		QuickEquipment,
		QuickInventory
	}

	[UnityEngine.SerializeField]
	private List<TutorialStepPartHandleUI.UIAction> uiActions = new List<TutorialStepPartHandleUI.UIAction>();

	[UnityEngine.SerializeField]
	private List<TutorialStepPartHandleUI.UIType> uiTypes = new List<TutorialStepPartHandleUI.UIType>();

	[UnityEngine.SerializeField]
	private List<string> uiIDs = new List<string>();

	public List<TutorialStepPartHandleUI.UIAction> UiActions
	{
		get { return this.uiActions; }
		set { this.uiActions = value; }
	}

	public List<TutorialStepPartHandleUI.UIType> UiTypes
	{
		get { return this.uiTypes; }
		set { this.uiTypes = value; }
	}

	public List<string> UiIDs
	{
		get { return this.uiIDs; }
		set { this.uiIDs = value; }
	}

	public void AddInterfaceElement()
	{
		// New entries start as Close on a Popup with an empty ID.
		this.uiActions.Add(TutorialStepPartHandleUI.UIAction.Close);
		this.uiTypes.Add(TutorialStepPartHandleUI.UIType.Popup);
		this.uiIDs.Add(string.Empty);
	}

	public void RemoveInterfaceElement(int i)
	{
		// Removes index i from all three lists together, and i must be valid for each list.
		this.uiActions.RemoveAt(i);
		this.uiTypes.RemoveAt(i);
		this.uiIDs.RemoveAt(i);
	}

	public override void Execute(bool priority)
	{
		for (int i = 0; i < this.uiTypes.Count; i++)
		{
			TutorialStepPartHandleUI.UIType uIType = this.uiTypes[i];
			TutorialStepPartHandleUI.UIAction uIAction = this.uiActions[i];
			string text = this.uiIDs[i];
			// Only Open and Close are handled for any type, so Hide and Show, and the Menu and
			// UIElement types, match no case and do nothing.
			switch (uIType)
			{
				case TutorialStepPartHandleUI.UIType.Popup:
					switch (uIAction)
					{
						case TutorialStepPartHandleUI.UIAction.Close:
							Manager<MenuManager>.Instance.Get<Popup>(text).Close();
							break;
						case TutorialStepPartHandleUI.UIAction.Open:
							Manager<MenuManager>.Instance.Get<Popup>(text).Enable();
							break;
					}
					break;
				case TutorialStepPartHandleUI.UIType.Message:
					switch (uIAction)
					{
						case TutorialStepPartHandleUI.UIAction.Close:
							Manager<MenuManager>.Instance.Get<Message>(text).Close();
							break;
						case TutorialStepPartHandleUI.UIAction.Open:
							Manager<MenuManager>.Instance.Get<Message>(text).Enable();
							break;
					}
					break;
				case TutorialStepPartHandleUI.UIType.QuickEquipment:
					switch (uIAction)
					{
						case TutorialStepPartHandleUI.UIAction.Close:
							// ToggleQuickMenu flips the state, so the Open check makes Close and
							// Open idempotent: closing an already closed quick menu leaves it
							// closed.
							if (Manager<MenuManager>.Instance.QuickEquipment.Open)
							{
								Manager<MenuManager>.Instance.QuickEquipment.ToggleQuickMenu();
							}
							break;
						case TutorialStepPartHandleUI.UIAction.Open:
							if (!Manager<MenuManager>.Instance.QuickEquipment.Open)
							{
								Manager<MenuManager>.Instance.QuickEquipment.ToggleQuickMenu();
							}
							break;
					}
					break;
				case TutorialStepPartHandleUI.UIType.QuickInventory:
					switch (uIAction)
					{
						case TutorialStepPartHandleUI.UIAction.Close:
							if (Manager<MenuManager>.Instance.QuickInventory.Open)
							{
								Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenu();
							}
							break;
						case TutorialStepPartHandleUI.UIAction.Open:
							if (!Manager<MenuManager>.Instance.QuickInventory.Open)
							{
								Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenu();
							}
							break;
					}
					break;
			}
		}
		base.Execute(priority);
	}

	public override void CleanupPart()
	{
		base.CleanupPart();
	}
}
