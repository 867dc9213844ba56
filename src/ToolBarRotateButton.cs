/*
 * Toolbar rotate button. UpdateItem stores the item and clears the inactive look when the item has
 * no RotateObject component. RotateObject rotates the item through the item system and saves the
 * game, but only while the toolbar has focus and that component is absent.
 */
using UnityEngine;


/// <summary>
/// Description:
/// Handles the events of a rotate button in the Toolbar.
/// </summary>
public class ToolBarRotateButton : UIObject
{
    #region Variables Declaration
    
    Item item;
    bool isInactive;

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add("Inactive", CachedTransform.FindChild("Background/BackgroundInactive"));
    }

    public void UpdateItem(Item item)
    {
        if (this.item != item)
        {
            this.item = item;
        }

        // This only ever clears the inactive look. A null item, or one with a RotateObject
        // component, leaves it unchanged.
        if (item != null && item.GetComponent<RotateObject>() == null)
        {
            UpdateInactive(false);
        }
    }

    public void UpdateInactive(bool isInactive)
    {
        this.isInactive = isInactive;

        CachedTransforms["Inactive"].gameObject.SetActive(this.isInactive);
    }

    public void RotateObject()
    {
        // Needs an item stored by UpdateItem. The game is saved after every rotation.
        if (Manager<MenuManager>.Instance.InGameMenu.ToolBar.HasFocus && item.GetComponent<RotateObject>() == null)
        {
            Manager<GameManager>.Instance.ItemSystem.RotateItem(item);
            HandleData.SaveGame();
        }
    }

    #endregion
}
