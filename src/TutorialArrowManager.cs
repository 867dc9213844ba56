/*
 * Drives tutorial pointer arrows: a single interface arrow, instantiated from a prefab in
 * Initialize, plus a list of floater watchers tied to world positions or entities. ExecuteStep
 * reads a step's arrow target type and does one of three things. It adds watchers and pointing
 * targets, places the interface arrow on a scene transform or UI element, or attaches a tutorial
 * floater that it stores in TutorialManager.LastFloater. CleanUpStep undoes this for each type.
 * Update gives watchers precedence and moves the interface arrow only when no watcher shows a
 * floater arrow. Initialize creates the watcher list and the interface arrow, so the other methods
 * depend on it having run.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialArrowManager : Manager<TutorialArrowManager>
{
	/// <summary>
	/// The tutorial arrow prefab to use
	/// </summary>
	private GameObject arrowPrefab;
	/// <summary>
	/// Can be assigned before Initialize to replace the default prefab; Initialize loads the
	/// Resources prefab only while this is null.
	/// </summary>
	public GameObject ArrowPrefab { get { return arrowPrefab; } set { arrowPrefab = value; } }

	/// <summary>
	/// Contains all the floater watchers
	/// </summary>
	private List<TutorialFloaterArrowWatcher> floaterArrowWatchers;
	/// <summary>
	/// Null until Initialize creates it.
	/// </summary>
	public List<TutorialFloaterArrowWatcher> FloaterArrowWatchers { get { return floaterArrowWatchers; } }

	/// <summary>
	/// The interface arrow. Only a single instance is needed
	/// </summary>
	private TutorialInterfaceArrow interfaceArrow;
	public TutorialInterfaceArrow InterfaceArrow { get { return interfaceArrow; } }

	public override void Initialize()
	{
		base.Initialize();

		floaterArrowWatchers = new List<TutorialFloaterArrowWatcher>();

		// The `as` cast yields null if the asset at this path is not a GameObject.
		if (arrowPrefab == null) arrowPrefab = Resources.Load("Prefabs/UI/Tutorial/TutorialArrow") as GameObject;

		// Create the interface arrow
		GameObject interfaceArrowGO = Instantiate(arrowPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		interfaceArrowGO.name = "TutorialInterfaceArrow";
		// The prefab must carry a TutorialInterfaceArrow component, because the methods below call
		// it without a null check.
		interfaceArrow = interfaceArrowGO.GetComponent<TutorialInterfaceArrow>();
		interfaceArrow.InitializeBase();
	}

	/// <summary>
	/// Cleans up all the extra interface
	/// </summary>
	public void QuestCompleted()
	{
		// Iterates a copy because RemoveWatcher removes entries from FloaterArrowWatchers, and
		// changing a List while enumerating it throws InvalidOperationException. Each call removes
		// one watcher whose target entity matches.
		new List<TutorialFloaterArrowWatcher>(FloaterArrowWatchers).ForEach(F => RemoveWatcher(F.TargetEntity));
		// Pointing is paused before the arrow itself is told that the quest is complete.
		PauseInterfaceArrow();

		interfaceArrow.QuestCompleted();
	}

	/// <summary>
	/// Updates the arrows
	/// </summary>
	public void Update()
	{
		bool foundSomething = false;

		// The loop stops at the first watcher whose ShowFloaterArrow returns true. For example,
		// with three watchers where the second returns true, the third is not asked this frame and
		// the interface arrow is not updated.
		if (!FloaterArrowWatchers.IsEmpty())
		{
			// Check to see if we have floater arrows. We get priority over the interface arrows
			foreach (TutorialFloaterArrowWatcher floaterArrowWatcher in FloaterArrowWatchers)
			{
				if (!foundSomething)
				{
					foundSomething = floaterArrowWatcher.ShowFloaterArrow();
					if (foundSomething) break;
				}
			}
		}

		// Only update the interface arrow if there are no floater arrows.
		if (!foundSomething && interfaceArrow != null) interfaceArrow.UpdateArrow();
	}

	/// <summary>
	/// Pauses the arrow moving
	/// </summary>
	public void PauseInterfaceArrow()
	{
		interfaceArrow.PausePointing();
	}

	/// <summary>
	/// Resumes the pointing of the arrow
	/// </summary>
	public void ResumeInterfaceArrow()
	{
		interfaceArrow.ResumePointing();
	}

	/// <summary>
	/// Adds watcher locked to a world position
	/// </summary>
	public TutorialFloaterArrowWatcher AddWatcher(Vector2 position, TutorialStepPartArrow.TutorialArrowType arrowType)
	{
		// The position is kept as a Vector2; the TargetPosition step below fills it with the
		// target's world x and z.
		TutorialFloaterArrowWatcher newWatcher = new TutorialFloaterArrowWatcher();
		newWatcher.Assign(position, arrowType);
		FloaterArrowWatchers.Add(newWatcher);
		return newWatcher;
	}

	/// <summary>
	/// Adds watcher locked into an entity
	/// </summary>
	public TutorialFloaterArrowWatcher AddWatcher(Entity entity, TutorialStepPartArrow.TutorialArrowType _arrowType, bool overObjectOnly = false, string preferedFloaterID = "", bool checkGroundType = false, WorldData.GroundType groundType = WorldData.GroundType.GRASS)
	{
		TutorialFloaterArrowWatcher newWatcher = new TutorialFloaterArrowWatcher();
		newWatcher.Assign(entity, overObjectOnly, _arrowType, preferedFloaterID, checkGroundType, groundType);
		FloaterArrowWatchers.Add(newWatcher);
		return newWatcher;
	}

	/// <summary>
	/// Removes a specific arrow watcher
	/// </summary>
	public void RemoveWatcher(Vector3 position)
	{
		TutorialFloaterArrowWatcher removeWatcher = null;
		// Compares with Unity's Vector3 ==, which is approximate equality. If several watchers
		// match, only the last one in the list is removed.
		foreach (TutorialFloaterArrowWatcher watcher in FloaterArrowWatchers) if (watcher.TargetPosition == position) removeWatcher = watcher;
		if (removeWatcher == null) return;
		// Remove is called on the watcher before it is dropped from the list.
		removeWatcher.Remove();
		FloaterArrowWatchers.Remove(removeWatcher);
	}

	/// <summary>
	/// Removes a specific arrow watcher
	/// </summary>
	public void RemoveWatcher(Entity entity)
	{
		TutorialFloaterArrowWatcher removeWatcher = null;
		// If several watchers point at the same entity, only the last match is removed per call.
		foreach (TutorialFloaterArrowWatcher watcher in FloaterArrowWatchers) if (watcher.TargetEntity == entity) removeWatcher = watcher;
		if (removeWatcher == null) return;
		removeWatcher.Remove();
		FloaterArrowWatchers.Remove(removeWatcher);
	}

	#region Step Events

	/// <summary>
	/// Executes the given step
	/// </summary>
	public void ExecuteStep(TutorialStepPartArrow step, bool overObjectOnly, bool priority)
	{
		TutorialFloaterArrowWatcher floaterWatcher = null;

		switch (step.TutorialArrowTargetType)
		{
			case TutorialStepPartArrow.TutorialArrowType.TargetEntityFloater:
				// A missing floater is logged and the step stops there. A missing child is only
				// logged, and execution still goes on to use the child that was looked up.
				if (!Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity.FloaterData.Floaters.ContainsKey(step.FloaterName) || Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity.FloaterData.Floaters[step.FloaterName] == null) { Debug.Log("Floater not found"); break; }
				if (Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity.FloaterData.Floaters[step.FloaterName].CachedTransform.FindChild(step.FloaterChildPath) == null) Debug.Log("Child path not found");

				interfaceArrow.UpdateInterfacePosition(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity.FloaterData.Floaters[step.FloaterName].CachedTransform.FindChild(step.FloaterChildPath), false, 250f, TutorialInterfaceArrow.Orientation.Up, TutorialInterfaceArrow.Layer.Floater);

				// Assumes the floater carries an EnhancersProgressBarFloater component.
				if (step.HidePearlCount)
				{
					Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity.FloaterData.Floaters[step.FloaterName].GetComponent<EnhancersProgressBarFloater>().HidePearlCount();
				}
				break;
			case TutorialStepPartArrow.TutorialArrowType.EquipmentActionFloater:
				// The floater is added under the "TUTORIALARROW" key and kept in
				// TutorialManager.LastFloater, so CleanUpStep can reset it later. The `as` cast
				// gives null if the added floater is not a TutorialFloater.
				Manager<TutorialManager>.Instance.LastFloater = Manager<GameManager>.Instance.Player.FloaterData.Add(FloaterObjects.FloaterTypes.TutorialArrowFloater, "TUTORIALARROW", ButtonFloater.ButtonFloaterTypes.Action) as TutorialFloater;
				Manager<TutorialManager>.Instance.LastFloater.WorldPosition = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget;
				Manager<TutorialManager>.Instance.LastFloater.SetTutorialData(step.TutorialArrowTargetType, step.PreferedFloaterID, step.CheckGroundType, step.GroundType);
				break;
			case TutorialStepPartArrow.TutorialArrowType.SelectedItemFloater:
				Manager<TutorialManager>.Instance.LastFloater = Manager<MenuManager>.Instance.QuickInventory.SelectedItem.FloaterData.Add(FloaterObjects.FloaterTypes.TutorialArrowFloater, "TUTORIALARROW", ButtonFloater.ButtonFloaterTypes.Action) as TutorialFloater;
				Manager<TutorialManager>.Instance.LastFloater.WorldPosition = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget;
				// The selected-item floater always gets no preferred floater ID and no ground-type
				// check.
				Manager<TutorialManager>.Instance.LastFloater.SetTutorialData(step.TutorialArrowTargetType, string.Empty, false, WorldData.GroundType.GRASS);
				break;
			case TutorialStepPartArrow.TutorialArrowType.AreaIndicatorFloater:
				// Unlike the other floater types, this one gets a world position but no
				// SetTutorialData call.
				Manager<TutorialManager>.Instance.LastFloater = Manager<GameManager>.Instance.Player.AreaIndicators.ActionIndicator.Floater.Entity.FloaterData.Add(FloaterObjects.FloaterTypes.TutorialArrowFloater, "TUTORIALARROW", ButtonFloater.ButtonFloaterTypes.Action) as TutorialFloater;
				Manager<TutorialManager>.Instance.LastFloater.WorldPosition = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget;
				break;
			case TutorialStepPartArrow.TutorialArrowType.Transform:
				interfaceArrow.UpdateInterfacePosition(step.ArrowTransform, true, step.ArrowTransformOffset, step.ArrowTransformOrientation, step.ArrowLayer);
				break;
			case TutorialStepPartArrow.TutorialArrowType.TransformName:
				// An empty or null name does nothing and logs nothing.
				if (!string.IsNullOrEmpty(step.ArrowTransformName))
				{
					GameObject go = GameObject.Find(step.ArrowTransformName);
					if (go != null) interfaceArrow.UpdateInterfacePosition(go.transform, true, step.ArrowTransformOffset, step.ArrowTransformOrientation, step.ArrowLayer);
					else Debug.Log("Couldn't find transform: " + step.ArrowTransformName);
				}
				break;
			case TutorialStepPartArrow.TutorialArrowType.TargetEntity:
				// The watcher and the interface arrow target the same entity. Pointing is then
				// resumed, because QuestCompleted and CleanUpStep can leave it paused.
				floaterWatcher = AddWatcher(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity, step.TutorialArrowTargetType, overObjectOnly, step.PreferedFloaterID, step.CheckGroundType, step.GroundType);
				interfaceArrow.AddPointingTarget(new TutorialInterfaceArrowTarget(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity), priority);
				ResumeInterfaceArrow();
				// The direction is set before the first ShowFloaterArrow call, so the initial
				// display already uses it.
				floaterWatcher.TargetDirection = step.TargetDirection;
				floaterWatcher.ShowFloaterArrow();
				break;
			case TutorialStepPartArrow.TutorialArrowType.TargetPosition:
				// The 3D target is reduced to its x and z for the watcher, while the interface
				// arrow gets the full position in the World world.
				floaterWatcher = AddWatcher(new Vector2(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget.x, Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget.z), step.TutorialArrowTargetType);
				interfaceArrow.AddPointingTarget(new TutorialInterfaceArrowTarget(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget, World3D.Worlds.World), priority);
				ResumeInterfaceArrow();
				floaterWatcher.ShowFloaterArrow();
				break;
			case TutorialStepPartArrow.TutorialArrowType.Npc:
				// Every NPC of the requested type gets its own watcher and pointing target. If
				// none match, the step does nothing, and the returned watchers are not kept.
				foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
				{
					if (npc.npcType == step.NpcTargetType)
					{
						AddWatcher(npc, step.TutorialArrowTargetType);
						interfaceArrow.AddPointingTarget(new TutorialInterfaceArrowTarget(npc), priority);
						ResumeInterfaceArrow();
					}
				}
				break;
			case TutorialStepPartArrow.TutorialArrowType.UIObject:
				switch (step.UIObjectType)
				{
					case TutorialStepExecutePart.UIObjectTypes.CreditsButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.BaseObjects.CreditsButton, 250f, TutorialInterfaceArrow.Orientation.Down, TutorialInterfaceArrow.Layer.Floater);
						break;
					case TutorialStepExecutePart.UIObjectTypes.CatalogueTabButton:
						CatalogueTabButton catalogueTabButton = null;
						// Buttons without a Category are skipped, and the first button whose
						// category ID matches the step is used.
						foreach (CatalogueTabButton _catalogueTabButton in ((CatalogueTab)(Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup") as InventoryPopup).Tabs[InventoryPopup.TabPaths.CatalogueTab]).CatalogueTabButtons)
						{
							if (_catalogueTabButton.Category == null) continue;
							if (_catalogueTabButton.Category.ID == step.CatalogueButtonCategory)
							{
								catalogueTabButton = _catalogueTabButton;
								break;
							}
						}

						if (catalogueTabButton != null)
						{
							interfaceArrow.UpdateInterfacePosition(catalogueTabButton, 200f, TutorialInterfaceArrow.Orientation.Down, TutorialInterfaceArrow.Layer.DragPanel);
							ResumeInterfaceArrow();
						}
						else Debug.Log(step.CatalogueButtonCategory + " button not found");
						break;
					case TutorialStepExecutePart.UIObjectTypes.TabButton:
						InventoryPopup inventoryPopup = Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup") as InventoryPopup;
						interfaceArrow.UpdateInterfacePosition(inventoryPopup.TabButtons[step.TabPath], 250f, TutorialInterfaceArrow.Orientation.Right, TutorialInterfaceArrow.Layer.Popup);
						break;
					case TutorialStepExecutePart.UIObjectTypes.InventoryButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.InGameMenu.InventoryButton, 250f, TutorialInterfaceArrow.Orientation.Down, TutorialInterfaceArrow.Layer.Floater);
						break;
					case TutorialStepExecutePart.UIObjectTypes.EquipmentButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.InGameMenu.EquipmentButton, 300f, TutorialInterfaceArrow.Orientation.Up, TutorialInterfaceArrow.Layer.Floater);
						// These TutorialManager flags stay set until CleanUpStep handles the
						// EquipmentButton case.
						Manager<TutorialManager>.Instance.EquipmentButtonAction = step.ItemAction;
						Manager<TutorialManager>.Instance.UpdateButtonAction = true;

						// Uses the first equipment item whose current stage has the step's action;
						// the button is left as it is if none is found.
						Item equipment = Manager<GameManager>.Instance.ItemSystem.Equipment.Objects.Find(i => i.CurrentStage.EquipmentData.Action == step.ItemAction);
						if (equipment != null) Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.UpdateEquipment(equipment);
						break;
					case TutorialStepExecutePart.UIObjectTypes.QuickInventoryButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.QuickInventory.CachedTransforms["ExpandButton"], true, 250f, TutorialInterfaceArrow.Orientation.Down, TutorialInterfaceArrow.Layer.Floater);
						break;
					case TutorialStepExecutePart.UIObjectTypes.QuickInventoryItemButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.QuickInventory.FindButton(step.ItemID), 250f, TutorialInterfaceArrow.Orientation.Down, TutorialInterfaceArrow.Layer.Floater);
						break;
					case TutorialStepExecutePart.UIObjectTypes.QuickEquipmentButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.QuickEquipment.CachedTransforms["ArrowHolder"], true, 350f, TutorialInterfaceArrow.Orientation.Up, TutorialInterfaceArrow.Layer.Floater);
						break;
					case TutorialStepExecutePart.UIObjectTypes.QuickEquipmentItemButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.QuickEquipment.FindButton(step.EquipAction), 250f, TutorialInterfaceArrow.Orientation.Up, TutorialInterfaceArrow.Layer.Floater);
						break;
					case TutorialStepExecutePart.UIObjectTypes.SiloItemButton:
						ResourcePopup resourcePopup = Manager<MenuManager>.Instance.Get<Popup>("ResourcePopup") as ResourcePopup;
						interfaceArrow.UpdateInterfacePosition(resourcePopup.FindItemBadge(step.ItemID), 250f, TutorialInterfaceArrow.Orientation.Down, TutorialInterfaceArrow.Layer.Popup);
						break;
					// Nothing is shown for this type here; CleanUpStep only pauses pointing for
					// it.
					case TutorialStepExecutePart.UIObjectTypes.CatalogueBadge:

						break;
					case TutorialStepExecutePart.UIObjectTypes.MoveToolPurchaseButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.InGameMenu.ToolBar.PurchaseButton, 250f, TutorialInterfaceArrow.Orientation.Up, TutorialInterfaceArrow.Layer.Floater);
						break;
					case TutorialStepExecutePart.UIObjectTypes.MoveToolDoneButton:
						interfaceArrow.UpdateInterfacePosition(Manager<MenuManager>.Instance.InGameMenu.ToolBar.CachedTransforms["CloseButton"], true, 250f, TutorialInterfaceArrow.Orientation.Up, TutorialInterfaceArrow.Layer.Floater);
						break;
				}
				break;
			case TutorialStepPartArrow.TutorialArrowType.Position:
				// Only a watcher is added; the interface arrow gets no target and is not resumed.
				AddWatcher(step.ArrowPosition, step.TutorialArrowTargetType);
				break;
			case TutorialStepPartArrow.TutorialArrowType.Path:
				// GameObject.Find accepts a '/'-separated hierarchy path and only returns active
				// objects.
				GameObject pathGO = GameObject.Find(step.ArrowPath);
				if (pathGO != null) interfaceArrow.UpdateInterfacePosition(pathGO.transform, true, step.ArrowTransformOffset, step.ArrowTransformOrientation, step.ArrowLayer);
				else Debug.Log("Couldn't find path: " + step.ArrowPath);
				break;
		}
	}

	/// <summary>
	/// Cleans up the given step
	/// </summary>
	public void CleanUpStep(TutorialStepPartArrow step)
	{
		Manager<TutorialManager>.Instance.Log("CleanupStep arrow " + step.TutorialArrowTargetType);

		// Runs for every step type, so for the floater types below the same reset is applied
		// twice.
		if (Manager<TutorialManager>.Instance.LastFloater != null) Manager<TutorialManager>.Instance.LastFloater.UpdateFloater(null, Vector3.zero);

		// Transform, TransformName, Position and Path have no case here, so they get only the
		// LastFloater reset above; a watcher added for Position stays in the list.
		switch (step.TutorialArrowTargetType)
		{
			case TutorialStepPartArrow.TutorialArrowType.TargetEntity:
				// The pointing target is removed before the watcher.
				interfaceArrow.RemovePointingTarget(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity);
				RemoveWatcher(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity);
				break;
			case TutorialStepPartArrow.TutorialArrowType.SelectedItemFloater:
				if (Manager<TutorialManager>.Instance.LastFloater != null) Manager<TutorialManager>.Instance.LastFloater.UpdateFloater(null, Vector3.zero);
				break;
			case TutorialStepPartArrow.TutorialArrowType.Npc:
				// Mirrors the Npc branch of ExecuteStep, removing a watcher and target for every
				// NPC of the step's type.
				foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
				{
					if (npc.npcType == step.NpcTargetType)
					{
						RemoveWatcher(npc);
						interfaceArrow.RemovePointingTarget(npc);
					}
				}
				break;
			case TutorialStepPartArrow.TutorialArrowType.UIObject:
				switch (step.UIObjectType)
				{
					case TutorialStepExecutePart.UIObjectTypes.CatalogueBadge:
						interfaceArrow.PausePointing();
						break;
					case TutorialStepExecutePart.UIObjectTypes.EquipmentButton:
						// Clears the flag that ExecuteStep set for this button and refreshes the
						// player's suggestion indicator before pausing.
						Manager<TutorialManager>.Instance.UpdateButtonAction = false;
						Manager<GameManager>.Instance.Player.AreaIndicators.UpdateIndicator(Manager<GameManager>.Instance.Player.AreaIndicators.SuggestionIndicator);
						interfaceArrow.PausePointing();
						break;
					default:
						interfaceArrow.PausePointing();
						break;
				}
				break;
			case TutorialStepPartArrow.TutorialArrowType.TargetPosition:
				// Removes the watcher whose TargetPosition approximately equals the full 3D
				// CurrentTarget, then removes the matching pointing target.
				RemoveWatcher(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget);
				interfaceArrow.RemovePointingTarget(Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget);
				break;
			case TutorialStepPartArrow.TutorialArrowType.EquipmentActionFloater:
			case TutorialStepPartArrow.TutorialArrowType.AreaIndicatorFloater:
				if (Manager<TutorialManager>.Instance.LastFloater != null) Manager<TutorialManager>.Instance.LastFloater.UpdateFloater(null, Vector3.zero);
				break;
			case TutorialStepPartArrow.TutorialArrowType.TargetEntityFloater:
				interfaceArrow.PausePointing();
				break;
		}
	}

	/// <summary>
	/// Shows the arrow
	/// </summary>
	public void ShowArrow()
	{
		// The null check makes Show and Hide do nothing before Initialize has created the arrow.
		if (interfaceArrow != null) interfaceArrow.Show();
	}

	/// <summary>
	/// Hides the arrow
	/// </summary>
	public void HideArrow()
	{
		if (interfaceArrow != null) interfaceArrow.Hide();
	}

	#endregion
}
