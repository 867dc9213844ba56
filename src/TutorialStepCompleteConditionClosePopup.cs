/*
 * When a popup with the configured ID closes, this condition calls Step.Completed directly rather
 * than reporting itself through CompletedCondition.
 */
using UnityEngine;

public class TutorialStepCompleteConditionClosePopup : TutorialStepCompleteCondition
{
    [SerializeField]
    private string popupID;

    public string PopupID
    {
        get { return this.popupID; }
        set { this.popupID = value; }
    }

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
        {
            return;
        }

        if ((string)objects[1] == this.popupID)
        {
            Step.Completed();
        }
    }
}
