using UnityEngine;

/// <summary>
/// Tutorial step failed condition close popup - fails a tutorial step if a popup is closed of the same type
/// </summary>
public class TutorialStepFailedConditionClosePopup : TutorialStepFailedCondition
{
    [SerializeField]
    private string popupID;

    #region Properties

    public string PopupID
    {
        get { return popupID; }
        set { popupID = value; }
    }
    #endregion

    /// <summary>
    /// Check if this has been failed
    /// </summary>
    public override void CheckFailed(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        // Fails only when the popup id in objects[1] equals popupID exactly.
        string openPopupID = (string)objects[1];
        if (openPopupID == popupID)
            Step.Failed(this);
    }
}
