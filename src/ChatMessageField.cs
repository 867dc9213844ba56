/*
 * Shows one chat message in one of two child layouts, keyed "User" and "Player", each a
 * ChatMessageFieldInformation found by child name. InitializeBase must run first to fill the
 * dictionary. UpdateInformation then hides both layouts and fills and enables only the one that
 * matches the message's IsPlayer flag. IsVisible later checks that same layout against a scroll
 * view.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Description:
/// Handles the events of a message field to display a chat message.
/// </summary>
public class ChatMessageField : UIObject
{
    #region Variables Declaration

    ChatMessage chatMessage;
    Dictionary<string, ChatMessageFieldInformation> content = new Dictionary<string, ChatMessageFieldInformation>();

    #endregion

    #region Properties

    public Dictionary<string, ChatMessageFieldInformation> Content { get { return (content); } }

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();
        
        AddContent("User");
        AddContent("Player");
    }

    private void AddContent(string id)
    {
        // A child with exactly this name must exist under the field, and Dictionary.Add throws on
        // a repeated id, so InitializeBase can run only once per field.
        content.Add(id, CachedTransform.FindChild(id).GetComponent<ChatMessageFieldInformation>());

        content[id].InitializeBase();
    }

    private void DisableContent()
    {
        foreach (UIObject field in content.Values)
        {
            field.Disable();
        }
    }
    
    public void UpdateInformation(ChatMessage chatMessage)
    {
        this.chatMessage = chatMessage;

        DisableContent();

        content[(chatMessage.IsPlayer) ? "Player" : "User"].UpdateInformation(chatMessage);

        Enable();
    }

    public bool IsVisible(UIScrollView scrollView)
    {
        // Reads the message stored by UpdateInformation, so it must be called after at least one
        // UpdateInformation.
        return (content[(chatMessage.IsPlayer) ? "Player" : "User"].IsVisible(scrollView));
    }

    #endregion
}
