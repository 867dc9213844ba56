using UnityEngine;

/// <summary>
/// The quick equipment bar of the HUD equipment button: one button per tool the player owns,
/// ordered by action, with the suggested tool marked. Its bar lives at
/// "QuickEquipmentPanel/BarOffset/Bar" (with ExpandButton/Expand and ExpandButton/Close) and the
/// tutorial arrow points at "QuickEquipmentPanel/ArrowHolder".
/// </summary>
public class QuickEquipment : QuickMenu<QuickEquipmentButton>
{
	private Item suggestedItem;

	/// <summary>
	/// The tool the suggestion indicator proposes for the tile in front of the player, or null.
	/// </summary>
	public Item SuggestedItem
	{
		get { return suggestedItem; }
	}

	public override void InitializeBase()
	{
		buttonsVisible = 8.0f;
		buttonCount = 10;

		cachedTransforms.Add("Bar", CachedTransform.FindChild("QuickEquipmentPanel/BarOffset/Bar"));
		cachedTransforms.Add("ExpandButton", cachedTransforms["Bar"].FindChild("ExpandButton"));
		cachedTransforms.Add("ExpandIcon", cachedTransforms["Bar"].FindChild("ExpandButton/Expand"));
		cachedTransforms.Add("CloseIcon", cachedTransforms["Bar"].FindChild("ExpandButton/Close"));
		cachedTransforms.Add("ArrowHolder", CachedTransform.FindChild("QuickEquipmentPanel/ArrowHolder"));

		// The base reads "Bar", so it is cached first.
		base.InitializeBase();
	}

	protected override void UpdateQuickMenuButtons(bool forceUpdate = false)
	{
		base.UpdateQuickMenuButtons(forceUpdate);

		cachedTransforms["Items"].localPosition = new Vector3(-itemPanel.baseClipRegion.z * 0.5f, cachedTransforms["Items"].localPosition.y, cachedTransforms["Items"].localPosition.z);
		cachedTransforms["Bar"].localPosition = new Vector3(barWidth, 0.0f, 0.0f);
		cachedTransforms["Grid"].localPosition = new Vector3(-itemPanel.baseClipRegion.z * 0.5f + buttonCollider * 0.5f, 0.0f, 0.0f);
	}

	/// <summary>
	/// The owned tools the current tutorial part allows, in action order.
	/// </summary>
	protected override int GetItems(Item suggestedItem = null)
	{
		items.Clear();
		items.AddRange(Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.FindAll(i => Manager<TutorialManager>.Instance.CanUseItemForThisPart(i)));
		items.Sort((a, b) => a.CurrentStage.EquipmentData.Action.CompareTo(b.CurrentStage.EquipmentData.Action));

		return items.Count;
	}

	/// <summary>
	/// The button holding the tool for action, or null. With the bar closed the buttons are filled
	/// first (and stay hidden), so the number keys work without opening it.
	/// </summary>
	public QuickEquipmentButton FindButton(ItemEquipmentData.Actions action)
	{
		if (!open)
		{
			GetItems();

			for (int i = 0; i < buttons.Count; i++)
			{
				buttons[i].UpdateButton(i < items.Count ? items[i] : null);
				buttons[i].Disable();
			}
		}

		return buttons.Find(b => b.Item != null && b.Item.CurrentStage.EquipmentData.Action == action);
	}

	/// <summary>
	/// Equips the button's tool and uses it, or takes it off when it is the equipped one.
	/// </summary>
	public void UpdateEquipment(QuickEquipmentButton button)
	{
		if (button == null || button.Item == null || Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.Updating)
		{
			return;
		}

		if (button.Item.CurrentStage.EquipmentData.Equiped)
		{
			if (open)
			{
				ToggleQuickMenu();
			}

			button.Item.Unequip();
		}
		else
		{
			Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.StartCoroutine(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.EquipItem(button.Item));
		}
	}

	/// <summary>
	/// Records the suggested tool and redraws the open bar so its button is marked.
	/// </summary>
	public void UpdateSuggested(Item item)
	{
		if (suggestedItem == item)
		{
			return;
		}

		suggestedItem = item;

		if (open)
		{
			buttons.ForEach(b => { if (b.Item != null) b.UpdateButton(b.Item); });
		}
	}

	/// <summary>
	/// Redraws the stamina of the button showing item.
	/// </summary>
	public void UpdateStamina(Item item)
	{
		QuickEquipmentButton button = buttons.Find(b => b.Item == item);

		if (button != null)
		{
			button.UpdateLabel();
		}
	}
}
