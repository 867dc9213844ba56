/*
 * Completes the step when a floater button click passes every configured filter: target entity,
 * item ID, button type and floater type. The event supplies the clicked entity in objects[1]. The
 * button and floater types arrive as boxed ints in objects[2] and objects[3].
 */
using UnityEngine;

public class TutorialStepCompleteConditionClickFloater : TutorialStepCompleteCondition
{
    [SerializeField]
    private bool targetEntity;

    public bool TargetEntity
    {
        get { return this.targetEntity; }
        set { this.targetEntity = value; }
    }

    [SerializeField]
    private string itemID;

    public string ItemID
    {
        get { return this.itemID; }
        set { this.itemID = value; }
    }

    [SerializeField]
    private ButtonFloater.ButtonFloaterTypes buttonType;

    public ButtonFloater.ButtonFloaterTypes ButtonType
    {
        get { return this.buttonType; }
        set { this.buttonType = value; }
    }

    [SerializeField]
    private FloaterObjects.FloaterTypes floaterType;

    public FloaterObjects.FloaterTypes FloaterType
    {
        get { return this.floaterType; }
        set { this.floaterType = value; }
    }

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
        {
            return;
        }

        Entity entity = (Entity)objects[1];

        // For Drop buttons, the quick inventory's selected item replaces the clicked entity, so
        // the filters below test the item being dropped.
        if (this.buttonType == ButtonFloater.ButtonFloaterTypes.Drop && Manager<MenuManager>.Instance.QuickInventory.SelectedItem != null)
        {
            entity = Manager<MenuManager>.Instance.QuickInventory.SelectedItem;
        }

        if (this.targetEntity && entity != Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity)
        {
            return;
        }

        // An empty itemID skips this filter, so any entity passes it.
        if (!string.IsNullOrEmpty(this.itemID)  && entity.ID != this.itemID)
        {
            return;
        }
        if ((int)objects[2] != (int)this.buttonType)
        {
            return;
        }
        if ((int)objects[3] != (int)this.floaterType)
        {
            return;
        }

        Step.CompletedCondition(this);
    }
}
