/*
 * Fills the name and message labels of one chat bubble and resizes its background sprite so the
 * bubble grows with the printed text. InitializeBase measures once how much of the sprite height
 * is not taken by text. UpdateInformation adds the new text height back onto that. IsVisible tests
 * the sprite's four world corners against the scroll view's panel.
 */
using UnityEngine;


/// <summary>
/// Description:
/// Handles the events of a field that a chat message can be displayed in.
/// </summary>
public class ChatMessageFieldInformation : UIObject
{
    #region Variables Declaration

    UILabel nameLabel;
    UILabel messageLabel;
    UISprite messageSprite;
    
    int baseHeight;
    
    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();

        nameLabel = CachedTransform.FindChild("Name").GetComponent<UILabel>();
        messageLabel = CachedTransform.FindChild("Message").GetComponent<UILabel>();
        messageSprite = CachedTransform.FindChild("Background").GetComponent<UISprite>();
        // The text height is divided by the sprite transform's y scale to put it in the sprite's
        // own units. Example: sprite height 120, printed height 40 and scale 1 give a baseHeight
        // of 80.
        baseHeight = messageSprite.height - Mathf.RoundToInt(messageLabel.printedSize.y / messageSprite.cachedTransform.localScale.y);
    }

    public void UpdateInformation(ChatMessage chatMessage)    
    {
        nameLabel.text = chatMessage.Realname;
        messageLabel.text = chatMessage.Message;

        // printedSize is read after the text is set, so it measures the new message. With
        // baseHeight 80, a printed height of 100 and scale 2, the height becomes 80 + 50 = 130.
        messageSprite.height = baseHeight + Mathf.RoundToInt(messageLabel.printedSize.y / messageSprite.cachedTransform.localScale.y);

        Enable();
    }

    public bool IsVisible(UIScrollView scrollView)
    {
        Vector3[] corners = messageSprite.worldCorners;

        return (scrollView.panel.IsVisible(corners[0], corners[1], corners[2], corners[3]));
    }

    #endregion
}
