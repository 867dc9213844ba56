/*
 * Tab in the inventory popup, identified by an InventoryPopup.TabPaths value. Initialize stores
 * the id and sets up the "Default" and "Selected" child versions, each titled from the id.
 * SelectTab either opens the achievement list or asks the current InventoryPopup to select this
 * tab, and UpdateSelected shows one of the two versions.
 */
using UnityEngine;

using System;

/// <summary>
/// Description:
/// Handles the events of a tab button in a Popup.
/// </summary>
public class TabButton : UIObject
{
    #region Variables Declaration

    InventoryPopup.TabPaths id;

    #endregion

    #region Properties

    public InventoryPopup.TabPaths ID { get { return (id); } }

    #endregion

    #region Functions

    /// <summary>
    /// Adding to cachedTransforms throws on a repeated key, so this runs once per button.
    /// </summary>
    public void Initialize(InventoryPopup.TabPaths _id, string _title = null)
    {
        id = _id;

        // The id must be stored first, because InitButtonPart builds the title from it.
        InitButtonPart("Default");
        InitButtonPart("Selected");
    }

    public void InitButtonPart(string _id)
    {
        cachedTransforms.Add(_id, CachedTransform.FindChild(_id));
        // The label key is the enum name in upper case, for example AchievementsTab becomes
        // "ACHIEVEMENTSTAB", set on the nested Title/Title child.
        cachedTransforms[_id].FindChild("Title").FindChild("Title").GetComponent<LocalizedObject>().UpdateLabel(id.ToString().ToUpper());
    }

    public void SelectTab()
    {
        // The achievements tab bypasses popup selection, so it never becomes the popup's selected
        // tab here.
        if (id == InventoryPopup.TabPaths.AchievementsTab)
        {
            Manager<AchievementsManager>.Instance.ShowAchievementList(false);
        }
        else
        {
            // The previous-button state is reset before the current popup, assumed to be an
            // InventoryPopup, updates its selection.
            CataloguePreviousButton.ResetPrevious();
            ((InventoryPopup)Manager<MenuManager>.Instance.Popups.Current).UpdateSelection(this);
        }
    }

    public void UpdateSelected(bool selected)
    {
        cachedTransforms["Default"].gameObject.SetActive(!selected);
        cachedTransforms["Selected"].gameObject.SetActive(selected);
    }

    #endregion
}
