/*
 * Scroll view row for one chat room, with three child layouts ("Available", "Full", "Joined"), a
 * join button and a badge that counts new messages. UpdateInformation stores the room, picks the
 * layout from its RoomState, makes the button inactive for full rooms and refreshes the badge.
 * Refresh refreshes only the badge. Join and Leave act on the stored room, so they need
 * UpdateInformation first.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Description:
/// Handles the events of a chat room field used by the individual room fields.
/// </summary>
public class ChatRoomField : ScrollViewObject<ChatRoomField>
{
    #region Variables Declaration

    ChatRoom chatRoom;
    Dictionary<string, ChatRoomFieldInformation> content = new Dictionary<string, ChatRoomFieldInformation>();

    UILabel messageCountLabel;
    Button joinButton;

    #endregion

    #region Properties

    public Dictionary<string, ChatRoomFieldInformation> Content { get { return (content); } }

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();

        // This key is read by the label lookup at the end of InitializeBase and by UpdateMessages,
        // so it must be added first.
        cachedTransforms.Add("MessageCount", CachedTransform.FindChild("MessageCount"));

        AddContent("Available");
        AddContent("Full");

        AddContent("Joined");
        
        joinButton = CachedTransform.FindChild("JoinButton").GetComponent<Button>();
        messageCountLabel = cachedTransforms["MessageCount"].FindChild("Label").GetComponent<UILabel>();
    }

    private void AddContent(string id)
    {
        content.Add(id, CachedTransform.FindChild(id).GetComponent<ChatRoomFieldInformation>());

        content[id].InitializeBase();
    }

    private void DisableContent()
    {
        foreach (UIObject field in content.Values)
        {
            field.Disable();
        }
    }

    public void UpdateInformation(ChatRoom chatRoom)
    {
        this.chatRoom = chatRoom;

        // InRoom maps to "Joined"; any other state uses its enum name as the key, for example Full
        // gives "Full". A state whose name is not one of the three added keys makes the lookup
        // below throw KeyNotFoundException.
        string roomState = (chatRoom.RoomState == ChatRoom.RoomStates.InRoom) ? "Joined" : chatRoom.RoomState.ToString();

        DisableContent();
        
        content[roomState].UpdateInformation(chatRoom);

        // Matches the check in Join: a full room shows an inactive button and is also refused
        // there.
        joinButton.UpdateState((chatRoom.RoomState == ChatRoom.RoomStates.Full) ? Button.States.Inactive : Button.States.Active);
        
        UpdateMessages();
    }

    private void UpdateMessages()
    {

        // Refresh can arrive before any room has been assigned.
        if (chatRoom != null)
        {
            // The badge is hidden unless NewMessages is positive.
            cachedTransforms["MessageCount"].gameObject.SetActive(chatRoom.NewMessages.IsPositive());
            // Counts above the manager's cap are clipped. With a cap of 99, 150 new messages show
            // "99+", while exactly 99 shows "99".
            messageCountLabel.text = (chatRoom.NewMessages > Manager<ChatManager>.Instance.MaxNewMessages) ? Manager<ChatManager>.Instance.MaxNewMessages + "+" : chatRoom.NewMessages.ToString();
        }
    }

    public override void Refresh()
    {
        UpdateMessages();
    }

    public void Join()
    {
        if (chatRoom.RoomState != ChatRoom.RoomStates.Full)
        {
            chatRoom.Join();
        }
    }

    public void Leave()
    {
        chatRoom.Leave(true);
    }

    #endregion
}
