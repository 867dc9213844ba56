/*
 * Lets the player choose a chat nickname while showing the player preview. Show moves the preview
 * under this panel and fills the input with the current nickname; Disable detaches the preview
 * again.
 */
using UnityEngine;

public class UsernameContent : UIObject
{
    private UIInput usernameInput = null;

    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add("Preview", CachedTransform.FindChild("Preview"));

        usernameInput = CachedTransform.FindChild("UsernameInput").GetComponent<UIInput>();
    }

    public override void Show()
    {
        base.Show();

        Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(cachedTransforms["Preview"]);

        usernameInput.label.text = Manager<ChatManager>.Instance.Nickname;
    }

    public override void Disable()
    {
        base.Disable();

        Manager<DataManager>.Instance.PlayerData.PlayerPreview.UpdateParent(null);
    }

    public void Submit()
    {
        // Empty input is ignored without any feedback.
        if (!string.IsNullOrEmpty(usernameInput.label.text))
        {
            usernameInput.isSelected = false;

            // A successful registration switches the parent ChatTab to the room list, so this
            // object must sit directly under the ChatTab; a failure shows the nickname error
            // message.
            if (Manager<ChatManager>.Instance.RegisterNickname(usernameInput.label.text))
                CachedTransform.parent.GetComponent<ChatTab>().UpdateTab("ChatRoomsContent");

            else
            {
                (Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage") as FeedbackMessage).UpdateMessage(FeedbackMessage.MessageTypes.IrcNicknameError);

                Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
            }
        }
    }

    public override void Clear()
    {
        usernameInput.label.text = string.Empty;
    }
}
