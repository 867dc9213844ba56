/*
 * Shows the silo's storage fill and stage and opens the resource popup for it. Initialize finds
 * the silo structure and the indicator bar. Each Enable shows the preview for the silo's current
 * stage and refreshes the bar from the item system's silo stacks.
 */
using System;
using UnityEngine;

public class ResourceIndicatorButton : UIObject {
	/// <summary>
	/// The indicator.
	/// </summary>
	private ResourceIndicatorBar indicator;

	/// <summary>
	/// The silo.
	/// </summary>
	private Structure silo;

	protected override void Initialize() {
		// Call Base
		base.Initialize();

		// Both initialization steps run here, so the cached transforms exist before Enable reads
		// them.
		base.InitializeBase();
		// Takes the first structure whose type is Silo. Find returns null if there is none.
		silo = Manager<GameManager>.Instance.StructureSystem.Objects.Find(delegate(Structure s) { return s.Data.Type == StructureData.Types.Silo; });
		cachedTransforms.Add("Stage0", CachedTransform.FindChild("Silo/SiloStage0"));
		cachedTransforms.Add("Stage1", CachedTransform.FindChild("Silo/SiloStage1_Preview"));
		cachedTransforms.Add("Stage2", CachedTransform.FindChild("Silo/SiloStage2_Preview"));

		indicator = CachedTransform.FindChild("ResourceIndicatorBar").GetComponent<ResourceIndicatorBar>();
		indicator.InitializeBase();
	}

	public override void Enable() {
		// Call Base
		base.Enable();
		// Exactly one stage preview is shown for stage indices 0 to 2. Any other index hides all
		// three.
		cachedTransforms["Stage0"].gameObject.SetActive(silo.StageIndex == 0);
		cachedTransforms["Stage1"].gameObject.SetActive(silo.StageIndex == 1);
		cachedTransforms["Stage2"].gameObject.SetActive(silo.StageIndex == 2);

		UpdateIndicator();
	}

	public void UpdateIndicator() {
		// Passes the current total and the maximum silo stacks to the bar.
		indicator.UpdateResources(Manager<GameManager>.Instance.ItemSystem.Silo.TotalStacks(), Manager<GameManager>.Instance.ItemSystem.Silo.MaxStacks);
	}

	public void OpenPopup() {
		(Manager<MenuManager>.Instance.Get<Popup>("ResourcePopup") as ResourcePopup).Silo = silo;
		Manager<MenuManager>.Instance.Set<Popup>("ResourcePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		// The button disables itself once the popup opens.
		Disable();
	}
}
