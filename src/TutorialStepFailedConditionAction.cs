using UnityEngine;

/// <summary>
/// Tutorial step failed condition action - used in tutorial step execute, fails a step if a certain action is done in the right world
/// </summary>
public class TutorialStepFailedConditionAction : TutorialStepFailedCondition
{
    /// <summary>
    /// The action types which can be used to check a fail
    /// </summary>
    public enum ActionTypes
    {
        Dropping,
        Watering,
        Harvesting,
        Ploughing,
        Digging,
        Shaking,
        PickingUp,
        Burying,
        Farming
    }

    [SerializeField]
    private bool targetEntity;

    [SerializeField]
    private string id;

    [SerializeField]
    private ActionTypes action;

    #region Properties
    public bool TargetEntity
    {
        get { return targetEntity; }
        set { targetEntity = value; }
    }

    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public ActionTypes Action
    {
        get { return action; }
        set { action = value; }
    }
    #endregion

    /// <summary>
    /// Check if the condition has been failed 
    /// </summary>
    /// <param name="objects">Accepted are: the condition whic hmatches the condition type and the action type which matches the condition action used in the failed condition</param>
    public override void CheckFailed(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        // objects[1] must be an ActionTypes value; only the configured action is checked further.
        ActionTypes type = (ActionTypes)objects[1];
        if (type != action)
            return;

        switch (type)
        {
            case ActionTypes.Harvesting:
                // With an id set, only a harvest whose objects[3] equals it fails; with no id any
                // harvest fails.
                if (!string.IsNullOrEmpty(id) && (string)objects[3] == id)
                    Step.Failed(this);
                else if (string.IsNullOrEmpty(id))
                    Step.Failed(this);
                break;
            case ActionTypes.Dropping:
                Step.Failed(this);
                break;
            case ActionTypes.Watering:
                // Watering fails only when targetEntity is set and objects[2] is the tutorial's
                // current target entity; otherwise watering never fails.
                if (objects[2] is Entity && targetEntity && ((Entity)objects[2] == Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity))
                    Step.Failed(this);
                break;
            // All other actions fail on any occurrence.
            default:
                Step.Failed(this);
                break;
        }
    }
}
