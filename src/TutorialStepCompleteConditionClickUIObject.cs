/*
 * Completes the step when the clicked UI object's name, given as a string in objects[1], equals
 * objectName. The string comparison is ordinal and case-sensitive.
 */
using UnityEngine;

public class TutorialStepCompleteConditionClickUIObject : TutorialStepCompleteCondition
{
    [SerializeField]
    private string objectName;

    public string ObjectName
    {
        get { return this.objectName; }
        set { this.objectName = value; }
    }

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
        {
            return;
        }

        if ((string)objects[1] != this.objectName)
        {
            return;
        }
        
        Step.CompletedCondition(this);
    }
}
