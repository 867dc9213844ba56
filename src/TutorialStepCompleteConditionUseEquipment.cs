/*
 * Completes the condition when an item is used whose current stage's equipment action equals
 * itemAction.
 */
using System;
using UnityEngine;

public class TutorialStepCompleteConditionUseEquipment : TutorialStepCompleteCondition
{
    #region properties

    [SerializeField] private ItemEquipmentData.Actions itemAction;

    public ItemEquipmentData.Actions ItemAction
    {
        get { return itemAction; }
        set { itemAction = value; }
    }

    #endregion

    #region methods

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;
        
        // The as cast turns a non-Item argument into null, which the next check ignores instead of
        // throwing.
        Item item = objects[1] as Item;
        if (item == null)
            return;
        
        if (item.CurrentStage.EquipmentData.Action == itemAction)
            Step.CompletedCondition(this);
    }
    #endregion
}
