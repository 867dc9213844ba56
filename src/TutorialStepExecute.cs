/*
 * Runs one tutorial step and decides whether it completes, is cleaned up or fails. Execute first
 * checks the complete condition, then each failed condition in list order; only when none of them
 * applies does it run the parts, update the player controls and clear the cleaned flag.
 * CheckCompletion passes each event to the clean condition, then the complete condition, then
 * every failed condition, and those conditions report back through CompletedCondition or Failed.
 * Init must run before Execute or CheckCompletion, because it creates the default conditions they
 * read. Completion and failure are passed to TutorialInfo, either directly or through a coroutine
 * started on TutorialManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial step execute - used to complete a step and see how it is completed, fails if required
/// </summary>
public class TutorialStepExecute : TutorialStep
{
    /// <summary>
    /// Makes CleanupStep run at most once per Execute; Execute sets it back to false.
    /// </summary>
    private bool cleaned = false;

    [SerializeField]
    private Entity targetEntity;

    private string[] tutorialStepPartNames;

    [SerializeField]
    private TutorialStepCompleteCondition completeCondition;

    [SerializeField]
    private TutorialStepCompleteCondition cleanCondition;

    [SerializeField]
    private List<TutorialStepFailedCondition> failedConditions;

    [SerializeField]
    private bool restrictMovement;

    /// <summary>
    /// Delay passed to TutorialInfo.StepCompleted when it is above zero; zero or less completes at
    /// once.
    /// </summary>
    [SerializeField]
    private float waitTimeAfterStep;

    [SerializeField]
    private bool canMoveTowardsTarget = true;

    [SerializeField]
    private List<TutorialStepExecutePart> tutorialStepParts = new List<TutorialStepExecutePart>();

    #region Properties
    public bool Cleaned
    {
        get { return cleaned; }
        set { cleaned = value; }
    }

    public string[] TutorialStepPartNames
    {
        get
        {
            // The name array is rebuilt only when it is missing or its length differs from the
            // part count. For example, adding a third part to two gives names "1: ...", "2: ...",
            // "3: ...".
            if (tutorialStepPartNames == null || tutorialStepPartNames.Length != tutorialStepParts.Count)
                UpdateStepPartNames();
            return tutorialStepPartNames;
        }
    }

    public TutorialStepCompleteCondition CompleteCondition
    {
        get { return completeCondition; }
        set { completeCondition = value; }
    }

    public TutorialStepCompleteCondition CleanCondition
    {
        get { return cleanCondition; }
        set { cleanCondition = value; }
    }

    public List<TutorialStepFailedCondition> FailedConditions
    {
        get { return failedConditions; }
        set { failedConditions = value; }
    }

    public bool RestrictMovement
    {
        get { return restrictMovement; }
        set { restrictMovement = value; }
    }

    public bool CanMoveTowardsTarget
    {
        get { return canMoveTowardsTarget; }
        set { canMoveTowardsTarget = value; }
    }

    public float WaitTimeAfterStep
    {
        get { return waitTimeAfterStep; }
        set { waitTimeAfterStep = value; }
    }

    public List<TutorialStepExecutePart> TutorialStepParts
    {
        get { return tutorialStepParts; }
        set { tutorialStepParts = value; }
    }
    #endregion

    public override void AddTutorialStepPart(int index)
    {
        // New parts are always TutorialStepPartEquipItems. List.Insert accepts an index equal to
        // Count, which appends the part.
        tutorialStepParts.Insert(index, ScriptableObject.CreateInstance(typeof(TutorialStepPartEquipItems)) as TutorialStepExecutePart);
    }

    public override void RemoveTutorialStepPart(int index)
    {
        tutorialStepParts.RemoveAt(index);
    }

    public override void UpdateStepPartNames()
    {
        tutorialStepPartNames = new string[tutorialStepParts.Count];

        for (int i = 0; i < tutorialStepParts.Count; i++)
            tutorialStepPartNames[i] = (i + 1) + ": " + tutorialStepParts[i].PartType;
    }

    public void UpdateStepPartType(int index, TutorialStepExecutePart.PartTypes executePartType)
    {
        // The class is looked up by name: an enum value named X resolves to the class
        // TutorialStepPartX. The names are rebuilt afterwards, because the count alone does not
        // change.
        tutorialStepParts[index] = ScriptableObject.CreateInstance(System.Type.GetType("TutorialStepPart" + executePartType)) as TutorialStepExecutePart;
        if (tutorialStepParts[index] == null)
            Debug.LogWarning("We don't have this type: " + executePartType + " use default: TutorialStepPart");
        UpdateStepPartNames();
    }

    public void UpdateCompletionType(TutorialStep.Condition condition)
    {
        // Same name lookup with the prefix TutorialStepCompleteCondition. If it or the cast gives
        // no instance, the base condition type is created instead, so Step can still be assigned
        // below.
        completeCondition = ScriptableObject.CreateInstance(System.Type.GetType("TutorialStepCompleteCondition" + condition)) as TutorialStepCompleteCondition;
        if (completeCondition == null)
        {
            Debug.LogWarning("We don't have this type: " + condition + " use default: TutorialStepCompleteCondition");
            completeCondition = ScriptableObject.CreateInstance(typeof(TutorialStepCompleteCondition)) as TutorialStepCompleteCondition;
            Debug.Log(completeCondition);
        }

        completeCondition.Step = this;
    }

    public void UpdateCleanType(TutorialStep.Condition condition)
    {
        cleanCondition = ScriptableObject.CreateInstance(System.Type.GetType("TutorialStepCompleteCondition" + condition)) as TutorialStepCompleteCondition;
        if (cleanCondition == null)
        {
            Debug.LogWarning("We don't have this type: " + condition + " use default: TutorialStepCompleteCondition");
            cleanCondition = ScriptableObject.CreateInstance(typeof(TutorialStepCompleteCondition)) as TutorialStepCompleteCondition;
            Debug.Log(cleanCondition);
        }

        cleanCondition.Step = this;
    }

	/// <summary>
	/// Update the type of the tutorial step failed condition.
	/// </summary>
	/// <param name="condition">Condition.</param>
	/// <param name="index">Index.</param>
    public void UpdateFailedType(TutorialStep.Condition condition, int index)
    {
        // Replaces an existing entry, so index must already be within failedConditions; it does
        // not grow the list.
        failedConditions[index] = ScriptableObject.CreateInstance(System.Type.GetType("TutorialStepFailedCondition" + condition)) as TutorialStepFailedCondition;
        if (failedConditions[index] == null)
        {
            Debug.LogWarning("Couldn't find : TutorialStepFailedCondition" + condition + " use default: TutorialStepFailedCondition");
            failedConditions[index] = ScriptableObject.CreateInstance(typeof(TutorialStepFailedCondition)) as TutorialStepFailedCondition;

        }
        failedConditions[index].Step = this;
    }

	/// <summary>
	/// Execute the specified priority.
	/// </summary>
	/// <param name="priority">If set to <c>true</c> priority.</param>
    public override void Execute(bool priority)
    {
        // Check if the step is already completed, if so complete it
        if (completeCondition.AlreadyCompleted())
        {
            // A condition that is already met finishes the step before any part runs, and
            // base.Execute is not reached.
            Completed();
            return;
        }

        // If the step has already failed, mark it failed
        foreach (TutorialStepFailedCondition failedCondition in FailedConditions)
            if (failedCondition.AlreadyFailed())
            {
                // The first failed condition in the list that has already failed decides the
                // return step; any later ones are not checked.
                Failed(failedCondition);
                return;
            }

        // Execute the tutorial step parts
        foreach (TutorialStepExecutePart tutorialStepPart in TutorialStepParts)
            tutorialStepPart.Execute(priority);

        // Update controls and set cleaned to false
        Manager<TutorialManager>.Instance.UpdateControls(restrictMovement, canMoveTowardsTarget);
        // Cleared after the parts run so that the next clean or complete condition can run
        // CleanupStep again.
        cleaned = false;

        // Complete / clean the step instantly if specified
        if (completeCondition.CompleteConditionType == Condition.None)
        {
            // With no complete condition the step cleans up and completes immediately, and
            // base.Execute still runs afterwards.
            CleanupStep();
            Completed();
        }


        base.Execute(priority);
    }

    /// <summary>
    /// Used when the condition has matched of the complete / clean condition
    /// </summary>
	/// <param name="condition">Condition.</param>
    public void CompletedCondition(TutorialStepCompleteCondition condition)
    {
        // Matches by reference and checks cleanCondition first, so an instance assigned to both
        // fields only triggers cleanup.
        if (condition == cleanCondition)
        {
            CleanupStep();
        }
        else if (condition == completeCondition)
        {
            Completed();
        }
    }

	/// <summary>
	/// Inform the tutorial manager that the step is completed, with a optional waiting time
	/// </summary>
    public override void Completed()
    {
        if (waitTimeAfterStep > 0)
        {
            // A ScriptableObject cannot start coroutines itself, so the delayed completion runs on
            // the TutorialManager MonoBehaviour.
            Manager<TutorialManager>.Instance.StartCoroutine(TutorialInfo.StepCompleted(waitTimeAfterStep));
        }
        else
        {
            // Only the immediate path resets the manager's CurrentProperties to a new empty list
            // before it reports completion.
            Manager<TutorialManager>.Instance.CurrentProperties = new List<Entity.Properties>();
            TutorialInfo.StepCompleted();
        }
        base.Completed();
    }

	/// <summary>
	/// Inform the Tutorial manager that it has failed, with a optional waiting time
	/// </summary>
	/// <param name="failedCondition">Failed condition.</param>
    public override void Failed(TutorialStepFailedCondition failedCondition)
    {
        // Progress and ReturnToStep are shown plus one; for example, ReturnToStep 2 is logged as
        // "return to: 3".
        Manager<TutorialManager>.Instance.Log("Failed step " + failedCondition.FailedConditionType + " (" + (failedCondition.Step.TutorialInfo.Progress + 1) + "), return to: " + (failedCondition.ReturnToStep + 1));

        if (failedCondition.WaitTimeAfterFail > 0)
        {
            Manager<TutorialManager>.Instance.StartCoroutine(TutorialInfo.WaitForStepFailed(failedCondition.WaitTimeAfterFail, failedCondition.ReturnToStep));
        }
        else
        {
            TutorialInfo.StepFailed(failedCondition.ReturnToStep);
        }

        base.Failed(failedCondition);
    }

    public override void Init(TutorialInfo _tutorialInfo)
    {
        // Creates base-type defaults and wires Step into them, so Execute and CheckCompletion
        // never read a null condition. Exactly one default failed condition is added at index 0.
        CompleteCondition = ScriptableObject.CreateInstance(typeof(TutorialStepCompleteCondition)) as TutorialStepCompleteCondition;
        CompleteCondition.Step = this;
        cleanCondition = ScriptableObject.CreateInstance(typeof(TutorialStepCompleteCondition)) as TutorialStepCompleteCondition;
        cleanCondition.Step = this;
        failedConditions = new List<TutorialStepFailedCondition>();
        FailedConditions.Add(ScriptableObject.CreateInstance(typeof(TutorialStepFailedCondition)) as TutorialStepFailedCondition);
        FailedConditions[0].Step = this;
        base.Init(_tutorialInfo);
    }

    public override void CleanupStep()
    {
        // A second call after cleanup, for example one from the clean condition and one from
        // completion, is ignored.
        if (cleaned)
            return;

        // Cleanup the tutorial step parts
        foreach (TutorialStepExecutePart part in TutorialStepParts)
            part.CleanupPart();

        cleaned = true;
    }

    public override void CheckCompletion(params object[] objects)
    {
        // Check completion and failed conditions
        cleanCondition.CheckCompletion(objects);
        // The clean condition is evaluated before the complete condition, so for the same event a
        // cleanup request comes before a completion request.
        completeCondition.CheckCompletion(objects);

        // Every failed condition receives the event, even after an earlier one in the list has
        // already called Failed.
        failedConditions.ForEach(f => { f.CheckFailed(objects); });

        base.CheckCompletion(objects);
    }
}
