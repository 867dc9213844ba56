/*
 * Completes the condition on an item selection or deselection event, where objects[1] carries the
 * item ID and objects[2] the selection type, and both must equal the configured values.
 * AlreadyCompleted covers a selection made before the step began by reading the quick inventory's
 * selected item.
 */
using UnityEngine;

public class TutorialStepCompleteConditionSelectItem : TutorialStepCompleteCondition
{
    #region properties
    [SerializeField] private string itemID;
    [SerializeField] private SelectionTypes selectionType;
    [SerializeField] private ItemCheckTypes itemCheckType;
    
    public string ItemID
    {
        get { return itemID; }
        set { itemID = value; }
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
    
    public enum ItemCheckTypes
    {
        ID = 0,
    }

    public enum SelectionTypes
    {
        Select, 
        Deselect
    }

    #endregion

    #region methods

    /// <summary>
    /// Counts as done when selectionType is Select and the quick inventory already has
    /// this item selected.
    /// </summary>
    public override bool AlreadyCompleted()
    {
        // The null check comes first so && stops before reading Data on an empty selection; with
        // selectionType set to Deselect this always returns false.
        return selectionType == SelectionTypes.Select && Manager<MenuManager>.Instance.QuickInventory.SelectedItem != null && Manager<MenuManager>.Instance.QuickInventory.SelectedItem.Data.ID == ItemID;
    }

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        // The ID is tested before the selection type, so objects[2] is read only when the ID
        // matches.
        if ((string)objects[1] != ItemID)
            return;

        if ((SelectionTypes)objects[2] != selectionType)
            return;

        Step.CompletedCondition(this);
    }
    #endregion
}
