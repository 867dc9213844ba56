/*
 * Tutorial step part that shows or hides individual in-game UI objects and pushes quick-inventory
 * and drop-button visibility settings to TutorialManager. Each UI object type in uiObjects pairs
 * with the bool at the same index in showObjects, where true means visible, and AddUIObject and
 * RemoveUIObject keep both lists the same length. Execute applies the entries in order, so a later
 * entry for the same object overrides an earlier one, then runs the base step logic.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialStepPartHideUI : TutorialStepExecutePart
{
	[UnityEngine.SerializeField]
	private bool showItems;

	[UnityEngine.SerializeField]
	private bool hideItems;

	[UnityEngine.SerializeField]
	private bool hideQuestPopup;

	[UnityEngine.SerializeField]
	private List<TutorialStepExecutePart.UIObjectTypes> uiObjects = new List<TutorialStepExecutePart.UIObjectTypes>();

	[UnityEngine.SerializeField]
	private List<bool> showObjects = new List<bool>();

	/// <summary>
	/// Not indexed alongside uiObjects; the whole list is handed to TutorialInfo when a
	/// QuickInventoryItemButton entry runs.
	/// </summary>
	[UnityEngine.SerializeField]
	private List<string> quickInventoryItemIDs = new List<string>();

	public List<TutorialStepExecutePart.UIObjectTypes> UIObjects
	{
		get { return this.uiObjects; }
		set { this.uiObjects = value; }
	}

	public List<bool> ShowObjects
	{
		get { return this.showObjects; }
		set { this.showObjects = value; }
	}

	public List<string> QuickInventoryItemIDs
	{
		get { return this.quickInventoryItemIDs; }
		set { this.quickInventoryItemIDs = value; }
	}

	public bool ShowItems
	{
		get { return this.showItems; }
		set { this.showItems = value; }
	}

	public bool HideItems
	{
		get { return this.hideItems; }
		set { this.hideItems = value; }
	}

	public bool HideQuestPopup
	{
		get { return this.hideQuestPopup; }
		set { this.hideQuestPopup = value; }
	}

	public void AddUIObject()
	{
		// New entries start as a hidden CatalogueBadge.
		this.uiObjects.Add(TutorialStepExecutePart.UIObjectTypes.CatalogueBadge);
		this.showObjects.Add(false);
	}

	public void RemoveUIObject(int i)
	{
		this.uiObjects.RemoveAt(i);
		this.showObjects.RemoveAt(i);
	}

	public override void Execute(bool priority)
	{
		for (int i = 0; i < this.UIObjects.Count; i++)
		{
			switch (this.UIObjects[i])
			{
				case TutorialStepExecutePart.UIObjectTypes.XPBar:
					Manager<MenuManager>.Instance.InGameMenu.XPBar.gameObject.SetActive(this.showObjects[i]);
					break;
				case TutorialStepExecutePart.UIObjectTypes.InventoryButton:
					Manager<MenuManager>.Instance.InGameMenu.InventoryButton.gameObject.SetActive(this.showObjects[i]);
					break;
				case TutorialStepExecutePart.UIObjectTypes.QuickEquipmentButton:
					Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.gameObject.SetActive(this.showObjects[i]);
					break;
				case TutorialStepExecutePart.UIObjectTypes.CreditsButton:
				// All three credits types drive the same single credits button on BaseObjects.
				case TutorialStepExecutePart.UIObjectTypes.DialogMenuCreditsButton:
				case TutorialStepExecutePart.UIObjectTypes.ConversateCreditsButton:
					Manager<MenuManager>.Instance.BaseObjects.CreditsButton.gameObject.SetActive(this.showObjects[i]);
					break;
				case TutorialStepExecutePart.UIObjectTypes.QuestButtons:
					Manager<MenuManager>.Instance.InGameMenu.QuestButtons
						.ForEach(delegate(QuestButton qb)
						{
							// The delegate runs synchronously inside ForEach, so it reads
							// showObjects at the current i rather than at a later value of the
							// loop variable.
							qb.gameObject.SetActive(this.showObjects[i]);
						});
					break;
				case TutorialStepExecutePart.UIObjectTypes.QuickInventoryItemButton:
					// The list is assigned by reference, so later changes to quickInventoryItemIDs
					// are also seen through TutorialInfo; the quick inventory buttons are then
					// refreshed to apply the new settings.
					Manager<TutorialManager>.Instance.TutorialInfo.HideQuickInventoryObjectIDs = this.quickInventoryItemIDs;
					Manager<TutorialManager>.Instance.TutorialInfo.HideItems = this.hideItems;
					Manager<TutorialManager>.Instance.TutorialInfo.ShowItems = this.showItems;
					Manager<MenuManager>.Instance.QuickInventory.UpdateItemButtons(false);
					break;
				case TutorialStepExecutePart.UIObjectTypes.DropButton:
					// The configured bool is inverted into HideDropButton, so true here
					// means the button is shown.
					Manager<TutorialManager>.Instance.HideDropButton = !this.showObjects[i];
					break;
				case TutorialStepExecutePart.UIObjectTypes.QuestPopup:
					Manager<TutorialManager>.Instance.ShowQuestPopup = this.showObjects[i];
					break;
				case TutorialStepExecutePart.UIObjectTypes.WorldMapButton:
					// The button is located by its path under the in-game menu transform; if it is
					// renamed or moved, FindChild returns null and the gameObject access throws.
					Manager<MenuManager>.Instance.InGameMenu.CachedTransform.FindChild("Anchor_BottomLeft/WorldMapButton").gameObject.SetActive(this.showObjects[i]);
					break;
				case TutorialStepExecutePart.UIObjectTypes.FeedbackButton:
				{
					break;
				}
				case TutorialStepExecutePart.UIObjectTypes.ScreenshotButton:
					Manager<MenuManager>.Instance.BaseObjects.ScreenshotButton.UpdateVisibility(this.showObjects[i]);
					break;
				case TutorialStepExecutePart.UIObjectTypes.ChatButton:
					// The chat button may be absent, so it is null-checked before being
					// deactivated.
					if (Manager<MenuManager>.Instance.InGameMenu.ChatButton != null)
					{
						Manager<MenuManager>.Instance.InGameMenu.ChatButton.gameObject.SetActive(false);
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
