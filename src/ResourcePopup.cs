/*
 * A sell screen for silo resources that also offers building or upgrading the silo. Initialize
 * points the inherited collection at the item system's Silo with nine badges. Enable filters the
 * collection and fills the capacity bar, and Show chooses between a stage preview and an upgrade
 * panel. Upgrade hands the silo to the build or upgrade popup; badge moves report to the tutorial,
 * and Sell refreshes the bar.
 */
using UnityEngine;

public class ResourcePopup : SellPopup
{
	private ResourceIndicatorBar indicator;
	private Structure silo;
	private LocalizedObject buildButtonLocalizedObject;
	private Button buildButton;

	public Structure Silo
	{
		set
		{
			silo = value;
		}
	}

	public override void InitializeBase()
	{
		base.InitializeBase();
		moveMode = MoveModes.All;
		cachedTransforms.Add("Silo", cachedTransforms["PopupPanel"].FindChild("Content/IndicationPanel/Silo"));
		cachedTransforms.Add("Stage0", cachedTransforms["Silo"].FindChild("SiloStage0"));
		cachedTransforms.Add("Stage1", cachedTransforms["Silo"].FindChild("SiloStage1_Preview"));
		cachedTransforms.Add("Stage2", cachedTransforms["Silo"].FindChild("SiloStage2_Preview"));
		cachedTransforms.Add("Upgrade", cachedTransforms["PopupPanel"].FindChild("Content/IndicationPanel/SiloUpgrade"));
		cachedTransforms.Add("UpgradeStage1", cachedTransforms["Upgrade"].FindChild("SiloStage1_Preview"));
		cachedTransforms.Add("UpgradeStage2", cachedTransforms["Upgrade"].FindChild("SiloStage2_Preview"));
		indicator = cachedTransforms["PopupPanel"].FindChild("Content/IndicationPanel/ResourceIndicatorBar").GetComponent<ResourceIndicatorBar>();
		indicator.InitializeBase();
		buildButton = cachedTransforms["Upgrade"].FindChild("BuildButton").GetComponent<Button>();
		buildButtonLocalizedObject = buildButton.transform.FindChild("Title").GetComponent<LocalizedObject>();
	}

	protected override void Initialize()
	{
		collection = Manager<GameManager>.Instance.ItemSystem.Silo;
		// Set before base.Initialize so the base setup sees the silo collection and the badge
		// count.
		badgeCount = 9;
		base.Initialize();
	}

	public override void Show()
	{
		base.Show();
		// The upgrade panel appears when the silo is not at its last stage and has no running game
		// event; otherwise the current stage preview shows.
		bool canUpgrade = !silo.LastStage && silo.GameEvent == null;
		cachedTransforms["Silo"].gameObject.SetActive(!canUpgrade);
		cachedTransforms["Upgrade"].gameObject.SetActive(canUpgrade);
		if (canUpgrade)
		{
			buildButton.UpdateState((silo.GameEvent != null) ? Button.States.Inactive : Button.States.Active);
			buildButtonLocalizedObject.UpdateLabel(silo.FirstStage ? "BUILD_BUTTON" : "UPGRADE_BUTTON");
			// Previews the next stage: stage 0 shows the stage 1 preview, and stage 1 shows the
			// stage 2 preview.
			cachedTransforms["UpgradeStage1"].gameObject.SetActive(silo.StageIndex == 0);
			cachedTransforms["UpgradeStage2"].gameObject.SetActive(silo.StageIndex == 1);
		}
		else
		{
			// Only indices 0 to 2 have a preview; any other index shows none.
			cachedTransforms["Stage0"].gameObject.SetActive(silo.StageIndex == 0);
			cachedTransforms["Stage1"].gameObject.SetActive(silo.StageIndex == 1);
			cachedTransforms["Stage2"].gameObject.SetActive(silo.StageIndex == 2);
		}
	}

	public override void Enable()
	{
		base.Enable();
		UpdateCollection((Item b) => b.CurrentStage.IsLocked());
		// The bar shows the total stacks held against the collection's maximum.
		indicator.UpdateResources(collection.TotalStacks(), collection.MaxStacks);
	}

	protected override ItemBadge MoveToInventory(ItemBadge selectedBadge)
	{
		ItemBadge itemBadge = base.MoveToInventory(selectedBadge);
		if (itemBadge != null)
		{
			// Reports the selected item to the tutorial with 1 here and 0 in MoveToSelection. A
			// null result from the base move reports nothing.
			Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectItem, itemBadge.Item.ID, 1);
		}
		return itemBadge;
	}

	protected override ItemBadge MoveToSelection(ItemBadge selectedBadge)
	{
		ItemBadge itemBadge = base.MoveToSelection(selectedBadge);
		if (itemBadge != null)
		{
			Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.SelectItem, itemBadge.Item.ID, 0);
		}
		return itemBadge;
	}

	public void Upgrade()
	{
		if (!buildButton.IsActive)
		{
			return;
		}
		// Stage 0 goes to the build popup and later stages to the upgrade popup. The target popup
		// gets the silo before it is shown.
		if (silo.StageIndex == 0)
		{
			((BuildPopup)Manager<MenuManager>.Instance.Get<Popup>("BuildPopup")).Structure = silo;
			Manager<MenuManager>.Instance.Set<Popup>("BuildPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
		}
		else
		{
			((UpgradePopup)Manager<MenuManager>.Instance.Get<Popup>("UpgradePopup")).Structure = silo;
			Manager<MenuManager>.Instance.Set<Popup>("UpgradePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
		}
	}

	public override void Sell()
	{
		base.Sell();
		indicator.UpdateResources(collection.TotalStacks(), collection.MaxStacks);
	}
}
