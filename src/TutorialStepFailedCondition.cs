/*
 * Base failure check for a tutorial step. It fails when the event's condition value equals
 * failedConditionType, and it then tells the owning step which step to return to.
 */
using UnityEngine;

/// <summary>
/// Tutorial step failed condition - used within tutorial step execute to check if a step was failed or not and which retry point to go to
/// </summary>
public class TutorialStepFailedCondition : ScriptableObject
{
    [SerializeField]
    private TutorialStep step;

    [SerializeField]
    private bool canFail;

    /// <summary>
    /// Index passed to TutorialInfo.StepFailed; it is logged plus one.
    /// </summary>
    [SerializeField]
    private int returnToStep;

    [SerializeField]
    private TutorialStep.Condition failedConditionType;

    [SerializeField]
    private float waitTimeAfterFail = 0;
    #region Properties

    public TutorialStep Step
    {
        get { return step; }
        set { step = value; }
    }

    public bool CanFail
    {
        get { return canFail; }
        set { canFail = value; }
    }

    public int ReturnToStep
    {
        get { return returnToStep; }
        set { returnToStep = value; }
    }

    public TutorialStep.Condition FailedConditionType
    {
        get { return failedConditionType; }
        set { failedConditionType = value; }
    }

    public float WaitTimeAfterFail
    {
        get { return waitTimeAfterFail; }
        set { waitTimeAfterFail = value; }
    }
    #endregion

    /// <summary>
    /// By default nothing counts as failed when a step starts; subclasses override this.
    /// </summary>
    public virtual bool AlreadyFailed() { return false; }

    public virtual void CheckFailed(params object[] objects)
    {
        // objects[0] must be a boxed TutorialStep.Condition; an empty array throws
        // IndexOutOfRangeException and any other type throws InvalidCastException.
        if (ConditionMatch(objects[0]))
            step.Failed(this);
    }

    public bool ConditionMatch(object condition)
    {
        if ((TutorialStep.Condition)condition == failedConditionType)
        {
            return true;
        }
        return false;
    }

}
