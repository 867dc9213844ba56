/*
 * Pick-up button of the toolbar for the selected item. UpdateItem works out whether the item can
 * be picked up and shows the active or inactive look. PickUpObject starts the pick-up action only
 * while the toolbar has focus and that flag is set, then takes focus from the toolbar and
 * refreshes it.
 */
using UnityEngine;


/// <summary>
/// Description:
/// Handles the events of a pickup button in the Toolbar.
/// </summary>
public class ToolBarPickUpButton : UIObject
{
    #region Variable Declaration

    Item item;

    bool canBePickedUp;
    bool isInactive;

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();
        
        cachedTransforms.Add("Inactive", CachedTransform.FindChild("Background/BackgroundInactive"));
        cachedTransforms.Add("Icon", CachedTransform.FindChild("Icon"));
        cachedTransforms.Add("IconInactive", CachedTransform.FindChild("IconInactive"));
    }

    public void UpdateItem(Item item)
    {
        if (this.item != item)
        {
            this.item = item;
        }

        // A null item gives false, and an item whose current stage is not storage gives true. A
        // storage item gives true only while the inventory has not reached its maximum for this ID
        // with the stage's stack count.
        canBePickedUp = item != null && (!item.CurrentStage.IsStorage || !Manager<GameManager>.Instance.ItemSystem.Inventory.ReachedMax(item.ID, item.CurrentStage.InventoryData.Stacks));
        UpdateInactive(!canBePickedUp);
    }

    public void UpdateInactive(bool isInactive)
    {
        this.isInactive = isInactive;

        // The inactive background and inactive icon show together while the normal icon is hidden,
        // and the reverse when active.
        cachedTransforms["Inactive"].gameObject.SetActive(this.isInactive);
        cachedTransforms["Icon"].gameObject.SetActive(!this.isInactive);
        cachedTransforms["IconInactive"].gameObject.SetActive(this.isInactive);
    }

    public void PickUpObject()
    {
        if (Manager<MenuManager>.Instance.InGameMenu.ToolBar.HasFocus && canBePickedUp)
        {
            // The action starts before the toolbar loses focus and is refreshed.
            Manager<GameManager>.Instance.Player.CharacterActions.StartAction(Character.Actions.PickingUp, item, true);
            Manager<MenuManager>.Instance.InGameMenu.ToolBar.LoseFocus();
            Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateInformation();
        }
    }

    #endregion
}
