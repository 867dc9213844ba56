/*
 * Row in a gift-sending list for one FBUser. UpdateInformation shows the name, the "Installed"
 * marker and a default picture, or disables the row when the user is null. UpdatePicture then
 * loads the real picture, and HandleRequest passes this user as a one-element array to the current
 * popup, which must be a FacebookSendGiftPopup.
 */
using UnityEngine;


/// <summary>
/// Description:
/// Handles the events of a FBUser field for the FacebookSendGiftPopup.
/// </summary>
public class FacebookGiftUserField : ScrollViewObject<FacebookGiftUserField>
{
    #region Variables Declaration

    FBUser fbUser;

    UILabel displayName;

    UITexture profilePicture;

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();

        displayName = CachedTransform.FindChild("DisplayName").GetComponent<UILabel>();
        profilePicture = CachedTransform.FindChild("ProfilePicture").GetComponent<UITexture>();
    }

    public void UpdateInformation(FBUser _fbUser)
    {
        fbUser = _fbUser;
        
        if (fbUser != null)
        {
            displayName.text = fbUser.DisplayName;
            
            // The marker is looked up by name on every call and mirrors the user's Installed flag.
            CachedTransform.FindChild("Installed").gameObject.SetActive(fbUser.Installed);

            // The default picture shows until UpdatePicture replaces it.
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
        // Needs a non-null user. Because the coroutine runs on the FacebookManager, deactivating
        // this row does not stop it.
        Manager<FacebookManager>.Instance.StartCoroutine(fbUser.SetProfilePicture(profilePicture, FBUser.PictureTypes.UserField));
    }

    public void HandleRequest()
    {
        ((FacebookSendGiftPopup)Manager<MenuManager>.Instance.Popups.Current).HandleRequest(new[] { fbUser });
    }

    #endregion
}
