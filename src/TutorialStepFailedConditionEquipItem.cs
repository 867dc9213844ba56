using UnityEngine;

/// <summary>
/// Tutorial step failed condition equip item - fails a step if an certain item has been unequipped
/// </summary>
public class TutorialStepFailedConditionEquipItem : TutorialStepFailedCondition
{
    /// <summary>
    /// Check type
    /// </summary>
    public enum ItemCheckTypes
    {
        ID,
        Action
    }

    [SerializeField]
    private string itemID;

    [SerializeField]
    private ItemEquipmentData.Actions itemAction;

    [SerializeField]
    private ItemCheckTypes itemCheckType;

    #region Properties
    public string ItemID
    {
        get { return itemID; }
        set { itemID = value; }
    }

    public ItemEquipmentData.Actions ItemAction
    {
        get { return itemAction; }
        set { itemAction = value; }
    }

    public ItemCheckTypes ItemCheckType
    {
        get { return itemCheckType; }
        set { itemCheckType = value; }
    }
    #endregion

    /// <summary>
    /// Check if the condition has been failed
    /// </summary>
    public override void CheckFailed(params object[] objects)
    {
        Debug.Log("Check failed");
        if (!ConditionMatch(objects[0]))
            return;

        Debug.Log(objects[1]);
        // A non-Item or null in objects[1] is ignored rather than failing.
        Item item = objects[1] as Item;
        if (item == null)
            return;

        switch (itemCheckType)
        {
            case ItemCheckTypes.Action:
                // Fails when the item's action differs from itemAction, so the check passes only
                // for the expected action.
                if (item.CurrentStage.EquipmentData.Action != itemAction)
                    Step.Failed(this);
                break;
            case ItemCheckTypes.ID:
                // Fails when the item id differs from itemID, so any other item fails the step.
                if (item.ID != itemID)
                    Step.Failed(this);
                break;
        }
     
    }
}
