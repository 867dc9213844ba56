using UnityEngine;

// This class executes a step again when that other step has failed. For example, sometimes lines cannot continue from a step that has been failed
// Often, a user has picked up a quest by accident, which should be failed and then a tutorial step should re-start.
public class TutorialStepPartExecuteStep : TutorialStepExecutePart
{
    #region properties
    [SerializeField]
    private int stepIndex;

    public int StepIndex
    {
        get { return stepIndex; }
        set { stepIndex = value; }
    }
    #endregion

    #region methods
    public override void Execute(bool priority)
    {
        Manager<TutorialManager>.Instance.TutorialInfo.StepFailed(stepIndex);
    }
    #endregion
}
