using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the parts of a check step. A part tests the game and runs the step listed for the first
/// (or every) outcome that holds: PossibleOutcomeNames[i] is an outcome of the part's own enum and
/// PossibleOutcomeValues[i] the index of the step to run for it.
/// </summary>
public abstract class TutorialStepCheckPart : ScriptableObject
{
	/// <summary>
	/// The check parts; each value names its class, "TutorialStepPart" + value. Stored by index in
	/// assets, so new values go at the end.
	/// </summary>
	public enum PartTypes
	{
		CheckGroundType,
		CheckMenuMode,
		CheckProgress,
		FindFreeTile,
		HasItemInCollection
	}

	[SerializeField]
	private PartTypes partType;

	[SerializeField]
	private TutorialStepCheck tutorialStepCheck;

	[SerializeField]
	private List<int> possibleOutcomeNames = new List<int>();

	[SerializeField]
	private List<int> possibleOutcomeValues = new List<int>();

	/// <summary>
	/// Gets or sets the part type.
	/// </summary>
	public PartTypes PartType
	{
		get { return partType; }
		set { partType = value; }
	}

	/// <summary>
	/// Gets the step the part belongs to.
	/// </summary>
	public TutorialStepCheck TutorialStepCheck
	{
		get { return tutorialStepCheck; }
	}

	/// <summary>
	/// Gets or sets the outcomes, as values of the part's PossibleOutcomes enum, in the order they
	/// are tried.
	/// </summary>
	public List<int> PossibleOutcomeNames
	{
		get { return possibleOutcomeNames; }
		set { possibleOutcomeNames = value; }
	}

	/// <summary>
	/// Gets or sets the step index run for the outcome at the same position.
	/// </summary>
	public List<int> PossibleOutcomeValues
	{
		get { return possibleOutcomeValues; }
		set { possibleOutcomeValues = value; }
	}

	/// <summary>
	/// Gets the values of the part's PossibleOutcomes enum.
	/// </summary>
	public abstract Array ReturnPossibleOutcomes();

	/// <summary>
	/// Ties the part to its step, takes its type from the class name, and lists every outcome once,
	/// each pointing at step 0.
	/// </summary>
	public void Init(TutorialStepCheck _tutorialStepCheck)
	{
		tutorialStepCheck = _tutorialStepCheck;
		partType = HandleData.StringToEnum(partType, GetType().Name.Replace("TutorialStepPart", string.Empty));

		possibleOutcomeNames.Clear();
		possibleOutcomeValues.Clear();

		foreach (object outcome in ReturnPossibleOutcomes())
		{
			possibleOutcomeNames.Add((int)outcome);
			possibleOutcomeValues.Add(0);
		}
	}

	public virtual void Execute(bool priority)
	{
		Manager<TutorialManager>.Instance.Log("Check " + partType);
	}
}
