/*
 * Completes the condition when ConditionMatch accepts objects[0] and the inventory popup tab path
 * in objects[1] equals the configured tabPath.
 */
using UnityEngine;

public class TutorialStepCompleteConditionOpenTab : TutorialStepCompleteCondition
{
    #region properties
    [SerializeField] private InventoryPopup.TabPaths tabPath;

    public InventoryPopup.TabPaths TabPath
    {
        get { return tabPath; }
        set { tabPath = value; }
    }

    #endregion

    #region methods

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        // objects[1] is unboxed straight to the enum, so it must hold a tab path value and not
        // null.
        if (tabPath != (InventoryPopup.TabPaths) objects[1])
            return;

        Step.CompletedCondition(this);
    }
    #endregion
}
