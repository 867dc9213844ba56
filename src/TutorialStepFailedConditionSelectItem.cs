using UnityEngine;

/// <summary>
/// Tutorial step failed condition select item - fails the condition if it an item from a certain type has been selected
/// </summary>
public class TutorialStepFailedConditionSelectItem : TutorialStepFailedCondition
{
    public enum SelectionPlaces
    {
        QuickInventory,
        Silo
    }

    public enum SelectionTypes
    {
        Select,
        Deselect
    }

    public enum ItemCheckTypes
    {
        ID
    }

    [SerializeField]
    private string itemID;

    [SerializeField]
    private SelectionPlaces selectionPlace;

    [SerializeField]
    private SelectionTypes selectionType;

    [SerializeField]
    private ItemCheckTypes itemCheckType;

    #region Properties

    public string ItemID
    {
        get { return itemID; }
        set { itemID = value; }
    }

    public SelectionPlaces SelectionPlace
    {
        get { return selectionPlace; }
        set { selectionPlace = value; }
    }

    public SelectionTypes SelectionType
    {
        get { return selectionType; }
        set { selectionType = value; }
    }

    public ItemCheckTypes ItemCheckType
    {
        get { return itemCheckType; }
        set { itemCheckType = value; }
    }
    #endregion

    /// <summary>
    /// Check if the condition has been failed already
    /// </summary>
    public override bool AlreadyFailed()
    {
        switch (selectionPlace)
        {
            case SelectionPlaces.QuickInventory:
                // Fails at start when nothing is selected in the quick inventory or the selected
                // item's id differs; Silo has no start check.
                if (Manager<MenuManager>.Instance.QuickInventory.SelectedItem == null || Manager<MenuManager>.Instance.QuickInventory.SelectedItem.Data.ID != ItemID)
                    return true;
                break;
        }
        return base.AlreadyFailed();
    }

    /// <summary>
    /// Check if the condition has been failed
    /// </summary>
    public override void CheckFailed(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        // objects[1] is the item id and objects[2] the SelectionTypes; both must match to fail.
        if ((string)objects[1] != ItemID)
            return;

        if ((SelectionTypes)objects[2] != selectionType)
            return;

        Step.Failed(this);
    }
}
