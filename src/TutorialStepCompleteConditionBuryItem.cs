/*
 * Completes the step when the event's item in objects[1] has exactly the configured item ID.
 * objects[1] must be an Item, or the cast throws.
 */
using UnityEngine;

public class TutorialStepCompleteConditionBuryItem : TutorialStepCompleteCondition
{
    [SerializeField]
    private string itemID;

    public string ItemID
    {
        get { return this.itemID; }
        set { this.itemID = value; }
    }

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
        {
            return;
        }

        Item item = (Item)objects[1];
        if (item.ID != this.itemID)
        {
            return;
        }
        
        Step.CompletedCondition(this);
    }   
}
