/*
 * Selectable row for one FBUser with a toggle box, used in one of the two modes of UpdateTypes.
 * The user's IsToggled flag is the state shared between model and UI. UpdateToggle copies the
 * widget's value into it, and UpdateToggleBox mirrors it back onto the check mark, optionally onto
 * the widget, and in Invite mode onto the gift icons. UpdateInformation stores the user and mode
 * and syncs the widget from the user, and UpdatePicture picks the picture type by mode.
 */
using UnityEngine;


/// <summary>
/// Description:
/// Handles the events of a FBUser field used in the Connect and Invite Menus.
/// </summary>
public class FacebookToggleUserField : ScrollViewObject<FacebookToggleUserField>
{
    #region Variables Declaration

    /// <summary>
    /// Installed mode hides the "Installed" marker. Invite mode shows the gift icons and requests
    /// the Invite picture type.
    /// </summary>
    public enum UpdateTypes
    {
        Installed,
        Invite
    }

    UpdateTypes updateType = UpdateTypes.Installed;

    FBUser fbUser;
    
    UILabel displayName;

    UITexture profilePicture;

    UIToggle toggleBox;

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();
        
        cachedTransforms.Add("Check", CachedTransform.FindChild("ToggleBox/Check"));
        cachedTransforms.Add("GiftActive", CachedTransform.FindChild("GiftActive"));
        cachedTransforms.Add("GiftInactive", CachedTransform.FindChild("GiftInactive"));

        displayName = CachedTransform.FindChild("DisplayName").GetComponent<UILabel>();
        profilePicture = CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>();
        toggleBox = CachedTransform.FindChild("ToggleBox").GetComponent<UIToggle>();
    }

    public void UpdateInformation(FBUser fbUser, UpdateTypes updateType = UpdateTypes.Installed)
    {
        this.fbUser = fbUser;
        this.updateType = updateType;
        
        if (fbUser != null)
        {
            displayName.text = fbUser.DisplayName;

            // In Invite mode the marker keeps whatever state it already had.
            if (updateType == UpdateTypes.Installed)
            {
                CachedTransform.FindChild("Installed").gameObject.SetActive(false);
            }

            // Passing true overwrites the widget from the user, so a reused row shows this user's
            // selection and not the previous one.
            UpdateToggleBox(true);

            profilePicture.mainTexture = Manager<FacebookManager>.Instance.DefaultProfilePicture;

            Enable();
        }
        else
        {
            Disable();
        }
    }

    public void UpdatePicture()
    {
        // Needs a user stored by UpdateInformation.
        Manager<FacebookManager>.Instance.StartCoroutine(fbUser.SetProfilePicture(profilePicture, (updateType == UpdateTypes.Invite) ? FBUser.PictureTypes.Invite : FBUser.PictureTypes.UserField));
    }

    public void UpdateToggle()
    {
        if (fbUser != null)
        {
            // Data flows one way here, from the widget to the user.
            bool isToggled = toggleBox.value;

            fbUser.IsToggled = isToggled;

            // Called without true because the widget already holds this value.
            UpdateToggleBox();
        }
    }

    public void UpdateToggleBox(bool _changeToggleBox = false)
    {
        if (fbUser != null)
        {
            cachedTransforms["Check"].gameObject.SetActive(fbUser.IsToggled);

            if (_changeToggleBox)
            {
                toggleBox.value = fbUser.IsToggled;
            }

            // Exactly one gift icon is shown: active when toggled, inactive otherwise.
            if (updateType == UpdateTypes.Invite)
            {
                CachedTransform.FindChild("GiftActive").gameObject.SetActive(fbUser.IsToggled);
                CachedTransform.FindChild("GiftInactive").gameObject.SetActive(!fbUser.IsToggled);
            }
        }
    }

    #endregion
}
