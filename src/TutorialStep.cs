using UnityEngine;

/// <summary>
/// One step of a tutorial info: a check step branches to another step, an execute step runs its
/// parts and waits for its complete condition.
/// </summary>
public class TutorialStep : ScriptableObject
{
	/// <summary>
	/// The kinds of step.
	/// </summary>
	public enum TutorialStepTypes { Check, Execute };

	/// <summary>
	/// The conditions the game reports through TutorialManager.CheckConditions; stored by index in
	/// assets, so new values go at the end. Complete and failed conditions are created by name,
	/// "TutorialStepCompleteCondition" or "TutorialStepFailedCondition" + value.
	/// </summary>
	public enum Condition
	{
		None,
		Action,
		AnswerButton,
		BuryItem,
		ClickFloater,
		ClickLimitedUIObject,
		ClickOn,
		ClickUIObject,
		ClosePopup,
		CloseToolMode,
		DropItemToolMode,
		EquipItem,
		EvolvePlant,
		FinishedTalking,
		IsNear,
		ManualComplete,
		OpenCatalogueTab,
		OpenCredits,
		OpenInventory,
		OpenPopup,
		OpenQuickEquipment,
		OpenQuickInventory,
		OpenTab,
		OpenToolMode,
		ProgressObjective,
		PurchasedItem,
		QuickInventoryClosed,
		QuickInventoryOpened,
		SelectItem,
		SelectTile,
		StartGame,
		StartUpgradeStructure,
		TimeEventCompleted,
		ToolModeSwitchedItem,
		UpgradeStructure,
		UseEquipment
	}

	[SerializeField]
	private TutorialInfo tutorialInfo;

	/// <summary>
	/// Gets the kind of step.
	/// </summary>
	public TutorialStepTypes TutorialStepType
	{
		get { return this is TutorialStepExecute ? TutorialStepTypes.Execute : TutorialStepTypes.Check; }
	}

	/// <summary>
	/// Gets or sets the tutorial info the step belongs to.
	/// </summary>
	public TutorialInfo TutorialInfo
	{
		get { return tutorialInfo; }
		set { tutorialInfo = value; }
	}

	public virtual void UpdateStepPartNames()
	{
	}

	public virtual void AddTutorialStepPart(int index)
	{
	}

	public virtual void RemoveTutorialStepPart(int index)
	{
	}

	public virtual void Init(TutorialInfo _tutorialInfo)
	{
		tutorialInfo = _tutorialInfo;
	}

	public virtual void Execute(bool priority)
	{
		Manager<TutorialManager>.Instance.Log("Execute step " + Name + (priority ? " (priority)" : string.Empty));
	}

	public virtual void Completed()
	{
		Manager<TutorialManager>.Instance.Log("Completed step " + Name);
	}

	public virtual void Failed(TutorialStepFailedCondition failedCondition)
	{
		Manager<TutorialManager>.Instance.Log("Failed step " + Name);
	}

	public virtual void CleanupStep()
	{
	}

	public virtual void CheckCompletion(params object[] objects)
	{
	}

	private string Name
	{
		get { return GetType().Name + (tutorialInfo != null ? " " + (tutorialInfo.TutorialSteps.IndexOf(this) + 1) : string.Empty); }
	}
}
