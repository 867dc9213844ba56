using UnityEngine;


/// <summary>
/// Description:
/// Handles the events of a field that chat room information can be displayed in.
/// </summary>
public class ChatRoomFieldInformation : UIObject
{
    #region Variables Declaration

    UILabel titleLabel;
    UILabel userCountLabel;

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();

        titleLabel = CachedTransform.FindChild("Title").GetComponent<UILabel>();

        // Not every state layout has a user count, so the label is optional and skipped when
        // absent.
        if (CachedTransform.FindChild("UserCount") != null)
        {
            userCountLabel = CachedTransform.FindChild("UserCount").GetComponent<UILabel>();
        }
    }

    public void UpdateInformation(ChatRoom chatRoom)
    {
        titleLabel.text = chatRoom.DisplayName;

        if (userCountLabel != null)
        {
            userCountLabel.text = chatRoom.NumberOfUsersFormatted;
        }

        Enable();
    }

    #endregion
}
