using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial steps of one quest objective (or of a quest's last step), loaded by
/// TutorialManager from Data/TutorialManagerData. It runs the steps in order and holds the target
/// state the step parts and conditions share.
/// </summary>
public class TutorialInfo : ScriptableObject
{
	[SerializeField]
	private List<TutorialStep> tutorialSteps = new List<TutorialStep>();

	private int progress;
	private bool started;
	private bool priority;

	private Entity currentTargetEntity;
	private Vector3 currentTarget;
	private Vector3 lastActionLocation;
	private Vector3 pathFindCorrection;
	private TutorialStepPartSetTargetEntity.TargetEntityTypes lastSetTargetEntityType;
	private NPC.NPCType targetNpcType;
	private string findItemID;
	private bool noteSign;
	private Vector2[] tileTargets;

	private List<string> hideQuickInventoryObjectIDs = new List<string>();
	private bool hideItems;
	private bool showItems;

	/// <summary>
	/// Gets the steps.
	/// </summary>
	public List<TutorialStep> TutorialSteps
	{
		get { return tutorialSteps; }
	}

	/// <summary>
	/// Gets or sets the index of the running step.
	/// </summary>
	public int Progress
	{
		get { return progress; }
		set { progress = value; }
	}

	/// <summary>
	/// Gets whether the steps are running.
	/// </summary>
	public bool Started
	{
		get { return started; }
	}

	/// <summary>
	/// Gets or sets whether this is the objective the tutorial is focused on.
	/// </summary>
	public bool Priority
	{
		get { return priority; }
		set { priority = value; }
	}

	/// <summary>
	/// Gets the running step; null once the steps have run out.
	/// </summary>
	public TutorialStep CurrentStep
	{
		get { return progress >= 0 && progress < tutorialSteps.Count ? tutorialSteps[progress] : null; }
	}

	/// <summary>
	/// Gets or sets the entity the tutorial points at.
	/// </summary>
	public Entity CurrentTargetEntity
	{
		get { return currentTargetEntity; }
		set { currentTargetEntity = value; }
	}

	/// <summary>
	/// Gets or sets the position the tutorial points at.
	/// </summary>
	public Vector3 CurrentTarget
	{
		get { return currentTarget; }
		set { currentTarget = value; }
	}

	/// <summary>
	/// Gets or sets where the last tutorial action happened.
	/// </summary>
	public Vector3 LastActionLocation
	{
		get { return lastActionLocation; }
		set { lastActionLocation = value; }
	}

	/// <summary>
	/// Gets or sets the offset added to path-finding clicks towards the target.
	/// </summary>
	public Vector3 PathFindCorrection
	{
		get { return pathFindCorrection; }
		set { pathFindCorrection = value; }
	}

	/// <summary>
	/// Gets or sets how the target was last chosen.
	/// </summary>
	public TutorialStepPartSetTargetEntity.TargetEntityTypes LastSetTargetEntityType
	{
		get { return lastSetTargetEntityType; }
		set { lastSetTargetEntityType = value; }
	}

	/// <summary>
	/// Gets or sets the NPC type of an NPC target.
	/// </summary>
	public NPC.NPCType TargetNpcType
	{
		get { return targetNpcType; }
		set { targetNpcType = value; }
	}

	/// <summary>
	/// Gets or sets the item (or structure) ID the target was searched by.
	/// </summary>
	public string FindItemID
	{
		get { return findItemID; }
		set { findItemID = value; }
	}

	/// <summary>
	/// Gets or sets whether a structure target points at its note sign.
	/// </summary>
	public bool NoteSign
	{
		get { return noteSign; }
		set { noteSign = value; }
	}

	/// <summary>
	/// Gets or sets the free tiles found by a FindFreeTile check.
	/// </summary>
	public Vector2[] TileTargets
	{
		get { return tileTargets; }
		set { tileTargets = value; }
	}

	/// <summary>
	/// Gets or sets the item IDs the quick inventory shows or hides.
	/// </summary>
	public List<string> HideQuickInventoryObjectIDs
	{
		get { return hideQuickInventoryObjectIDs; }
		set { hideQuickInventoryObjectIDs = value; }
	}

	/// <summary>
	/// Gets or sets whether the listed items are hidden.
	/// </summary>
	public bool HideItems
	{
		get { return hideItems; }
		set { hideItems = value; }
	}

	/// <summary>
	/// Gets or sets whether only the listed items are shown.
	/// </summary>
	public bool ShowItems
	{
		get { return showItems; }
		set { showItems = value; }
	}

	/// <summary>
	/// Starts the steps at the current progress.
	/// </summary>
	public void StartObjectiveSteps(bool priorityStart)
	{
		started = true;

		if (CurrentStep == null)
		{
			progress = 0;
		}
		ExecuteStep(progress, priorityStart || priority);
	}

	/// <summary>
	/// Runs the step at the index, cleaning up the running one first; past the last step the info
	/// stops.
	/// </summary>
	public void ExecuteStep(int index)
	{
		ExecuteStep(index, priority);
	}

	private void ExecuteStep(int index, bool stepPriority)
	{
		if (index != progress)
		{
			CleanupStep();
		}
		progress = index;

		TutorialStep step = CurrentStep;
		if (step != null)
		{
			step.TutorialInfo = this;
			step.Execute(stepPriority);
		}
		else
		{
			started = false;
			priority = false;
		}
	}

	/// <summary>
	/// Moves on to the next step.
	/// </summary>
	public void StepCompleted()
	{
		if (!started)
		{
			return;
		}
		ExecuteStep(progress + 1);
	}

	/// <summary>
	/// Moves on to the next step after a wait.
	/// </summary>
	public IEnumerator StepCompleted(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		StepCompleted();
	}

	/// <summary>
	/// Goes back to the given step.
	/// </summary>
	public void StepFailed(int returnToStep)
	{
		if (!started)
		{
			return;
		}
		CleanupStep();
		ExecuteStep(returnToStep);
	}

	/// <summary>
	/// Goes back to the given step after a wait.
	/// </summary>
	public IEnumerator WaitForStepFailed(float waitTime, int returnToStep)
	{
		yield return new WaitForSeconds(waitTime);
		StepFailed(returnToStep);
	}

	/// <summary>
	/// Stops the steps of a completed objective; the priority stays for the caller to read.
	/// </summary>
	public void ObjectiveCompleted()
	{
		CleanupStep();
		started = false;
	}

	public void CleanupStep()
	{
		if (CurrentStep != null)
		{
			CurrentStep.CleanupStep();
		}
	}

	/// <summary>
	/// Returns the info to its first step, stopped, with every step tied to it.
	/// </summary>
	public void Reset()
	{
		progress = 0;
		started = false;
		priority = false;
		tutorialSteps.ForEach(s => s.TutorialInfo = this);
	}

	/// <summary>
	/// The distance from the player to the current target.
	/// </summary>
	public float GetDistanceFromTarget()
	{
		Vector3 target = currentTargetEntity != null ? currentTargetEntity.CachedTransform.position : currentTarget;
		return Vector3.Distance(Manager<GameManager>.Instance.Player.CachedTransform.position, target);
	}
}
