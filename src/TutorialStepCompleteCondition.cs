/*
 * A tutorial completion condition, stored as a ScriptableObject that holds its owning step and a
 * condition type. Subclasses override CheckCompletion. It receives an event's arguments, with the
 * condition code in objects[0], and calls back into the step when its own checks pass. IsActive
 * compares the step's tutorial info with the manager's current one.
 */
using System;
using UnityEngine;

[Serializable()]
public class TutorialStepCompleteCondition : ScriptableObject
{
    [SerializeField]
    private TutorialStepExecute step;

    public TutorialStepExecute Step
    {
        get { return this.step; }
        set { this.step = value; }
    }

    [SerializeField]
    private TutorialStep.Condition completeConditionType;

    public TutorialStep.Condition CompleteConditionType
    {
        get { return this.completeConditionType; }
        set { this.completeConditionType = value; }
    }

    public virtual bool AlreadyCompleted()
    {
        return false;
    }

    public bool IsActive()
    {
        return this.step.TutorialInfo == Manager<TutorialManager>.Instance.TutorialInfo;
    }

    public virtual void CheckCompletion(params object[] objects)
    {
        if (ConditionMatch(objects[0]))
        {
            step.CompletedCondition(this);
        }
    }

    public bool ConditionMatch(object condition)
    {
        // Both sides are cast to int, so objects[0] must box an int or an int-based enum; any
        // other boxed type throws InvalidCastException.
        if ((int)condition == (int)this.completeConditionType)
        {
            return true;
        }

        return false;
    }
}
