using UnityEngine;

/// <summary>
/// Tutorial step failed condition click ui object - fails a condition when a certain clickUIObject is clicked
/// </summary>
public class TutorialStepFailedConditionClickUIObject : TutorialStepFailedCondition
{
    [SerializeField]
    private string id;

    #region Properties
    public string ID
    {
        get { return id; }
        set { id = value; }
    }
    #endregion

    /// <summary>
    /// Check if a condition has been failed
    /// </summary>
    public override void CheckFailed(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        // objects[1] must be a string id; a cast of another type throws.
        string clickedObject = (string)objects[1];

        if (clickedObject == id)
            Step.Failed(this);


    }
}
