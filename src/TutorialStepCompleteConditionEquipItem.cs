/*
 * Completes the step when the player equips an item. Depending on itemCheckType, the item must
 * match either the configured equipment action or the configured item ID. AlreadyCompleted
 * separately reports whether the item the player has equipped right now already has the configured
 * action.
 */
using System;
using UnityEngine;

public class TutorialStepCompleteConditionEquipItem : TutorialStepCompleteCondition
{
    [SerializeField]
    private string itemID;

    public string ItemID
    {
        get { return this.itemID; }
        set { this.itemID = value; }
    }

    [SerializeField]
    private ItemEquipmentData.Actions itemAction;

    public ItemEquipmentData.Actions ItemAction
    {
        get { return this.itemAction; }
        set { this.itemAction = value; }
    }

    [SerializeField]
    private ItemCheckTypes itemCheckType;

    public enum ItemCheckTypes
    {       
        ID,
        Action,
    }

    public ItemCheckTypes ItemCheckType
    {
        get { return this.itemCheckType; }
        set { this.itemCheckType = value; }
    }

    public override bool AlreadyCompleted()
    {
        // Only the action is tested here, whichever itemCheckType is set. It returns false when
        // nothing is equipped.
        return Manager<GameManager>.Instance.Player.EquipedItem != null && Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.Action == this.itemAction;
    }

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
        {
            return;
        }

        // The as cast yields null for a null or non-Item argument, so such events are ignored
        // instead of throwing.
        Item item = objects[1] as Item;
        if (item == null)
        {
            return;
        }

        // Only the field chosen by itemCheckType is compared. The other configured value has no
        // effect.
        switch(itemCheckType)
        {
                    case ItemCheckTypes.Action:
                        if (item.CurrentStage.EquipmentData.Action == this.itemAction)
                        {
                            Step.CompletedCondition(this);
                        }                       
                        break;

                    case ItemCheckTypes.ID:
                        if (item.ID == this.itemID)
                        {
                            Step.CompletedCondition(this);
                        }                        
                        break;
        }        
    }   
}
