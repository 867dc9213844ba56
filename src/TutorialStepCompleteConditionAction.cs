/*
 * Completes a step when a gameplay action event matches the configured action and its filters.
 * Each event carries the condition code in objects[0] and the action as a boxed int in objects[1].
 * The meaning of objects[2] and objects[3] depends on the action: an Item and a Vector3, a string
 * id, a bool and a Vector3, a Vector3, or an Entity. Some branches also write LastActionLocation
 * into the tutorial info, which later steps can read.
 */
using System;
using UnityEngine;

public class TutorialStepCompleteConditionAction : TutorialStepCompleteCondition
{
    [SerializeField]
    private bool targetEntity;

    public bool TargetEntity
    {
        get { return this.targetEntity; }
        set { this.targetEntity = value; }
    }

    [SerializeField]
    private string id;

    public string ID
    {
        get { return this.id; }
        set { this.id = value; }
    }

    [SerializeField]
    private ActionTypes action;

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
        Farming,
    }

    public ActionTypes Action
    {
        get { return this.action; }
        set { this.action = value; }
    }

    [SerializeField]
    private ItemDecorationData.DecorationTypes itemType;

    public ItemDecorationData.DecorationTypes ItemType
    {
        get { return this.itemType; }
        set { this.itemType = value; }
    }

    public override void CheckCompletion(params object[] objects)
    {          
        if (!ConditionMatch(objects[0]))
        {
            return;
        }

        // After the condition-type gate, the action code must equal the configured action, or the
        // event is ignored.
        ActionTypes action = (ActionTypes)(int)objects[1];
        if (action != this.action)
        {
            return;
        }

        switch (action)
        {
                case ActionTypes.Dropping:
                case ActionTypes.Farming:
                    // The location is recorded before the item test, so it is updated even when
                    // the dropped or farmed item doesn't match.
                    Manager<TutorialManager>.Instance.TutorialInfo.LastActionLocation = (Vector3)objects[3];

                    Item item = (Item)objects[2];
                    // With an ID set, both the ID and the decoration type must match. With no ID,
                    // only the decoration type counts.
                    if (!string.IsNullOrEmpty(this.id) && item.ID == this.id && item.CurrentStage.DecorationData.DecorationType == this.itemType)
                    {
                        Step.CompletedCondition(this);
                    }
                    else if (string.IsNullOrEmpty(this.id) && item.CurrentStage.DecorationData.DecorationType == this.itemType)
                    {
                        Step.CompletedCondition(this);
                    }
                    break;

                case ActionTypes.Watering:
                case ActionTypes.Harvesting:
                    // When this.id is set, objects[3] must be a string equal to it. An empty id
                    // completes on any watered or harvested target.
                    if (!string.IsNullOrEmpty(this.id))
                    {
                        if ((string)objects[3] == this.id)
                        {
                            Step.CompletedCondition(this);
                        }
                    }
                    else
                    {
                        Step.CompletedCondition(this);
                    }
                    break;

                case ActionTypes.Ploughing:    
                    // The location in objects[3] is read only when the bool flag in objects[2] is
                    // true. The condition completes in both cases.
                    if ((bool)objects[2])
                    {
                        Manager<TutorialManager>.Instance.TutorialInfo.LastActionLocation = (Vector3)objects[3];
                    }

                    Step.CompletedCondition(this);
                    break;

                case ActionTypes.Digging:
                    // Unity's Vector3 == tolerates only tiny float differences, so the dug
                    // position must be essentially the exact stored target.
                    if (this.targetEntity)
                    {
                        // passed in as world position
                        if (objects[2] is Vector3 && (Vector3)objects[2]  == Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget)
                        {
                            Step.CompletedCondition(this);
                        }
                    }
                    else
                    {
                        Step.CompletedCondition(this);
                    }
                    break;

                case ActionTypes.Shaking:
                case ActionTypes.PickingUp:
                    // These actions complete only when targetEntity is set and objects[2] is the
                    // current target entity. With targetEntity false, they never complete.
                    if (objects[2] is Entity && this.targetEntity && (Entity)objects[2] == Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity)
                    {
                        Step.CompletedCondition(this);
                    }
                    break;

                // Burying is the only enum value not listed above, so it lands here and completes
                // on the action match alone.
                default:
                    Step.CompletedCondition(this);
                    break;
        }
    }   
}
