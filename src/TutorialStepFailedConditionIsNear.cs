using UnityEngine;

/// <summary>
/// Tutorial step failed condition is near - used to check if the player is near the next target within a range
/// </summary>
public class TutorialStepFailedConditionIsNear : TutorialStepFailedCondition
{
    [SerializeField]
    private float range;

    #region Properties

    public float Range
    {
        get { return range; }
        set { range = value; }
    }
    #endregion

    /// <summary>
    /// Check on the start of the tutorial step execute if the condition has already failed
    /// </summary>
    public override bool AlreadyFailed()
    {
        // Fails at step start when the player is already farther than range from the target.
        if (Step.TutorialInfo.GetDistanceFromTarget() > range)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Check the condition if it has failed
    /// </summary>
    public override void CheckFailed(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        // A distance below range passes; equal to or above range fails.
        if ((float)objects[1] < range)
            return;

        Step.Failed(this);
    }
}
