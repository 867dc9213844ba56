/*
 * Switches between three child panels (username entry, room list, one room), each found as a child
 * transform named after its type. ResetTab picks the panel: unregistered users see username entry,
 * an active room is re-entered, otherwise the room list shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatTab : Tab
{
    private Dictionary<string, UIObject> content = new Dictionary<string, UIObject>();

    public Dictionary<string, UIObject> Content { get { return content; } }

    public override void InitializeBase()
    {
        base.InitializeBase();

        AddContent<UsernameContent>();
        AddContent<ChatRoomsContent>();
        AddContent<ChatRoomContent>();
    }

    private void AddContent<T>() where T : UIObject
    {
        string name = typeof(T).ToString();

        // Each child object must be named exactly as the type's full name; adding the same type
        // twice throws on Dictionary.Add.
        content.Add(name, CachedTransform.FindChild(name).GetComponent(typeof(T)) as T);

        content[name].InitializeBase();
    }

    public override void Enable()
    {
        base.Enable();

        ResetTab();
    }

    public override void Disable()
    {
        DisableContent();

        base.Disable();
    }

    private void DisableContent()
    {
        foreach (UIObject contentEntry in content.Values)
            contentEntry.Disable();
    }

    public void UpdateTab(string activeTab = "UsernameContent")
    {
        // Every panel is disabled first so only the requested one stays enabled; the key must
        // match a registered type name.
        DisableContent();

        content[activeTab].Enable();
    }

    public override void Refresh()
    {
        foreach (UIObject contentEntry in content.Values)
            contentEntry.Refresh();
    }

    public override void ResetTab()
    {
        base.ResetTab();

        ChatRoom activeRoom = Manager<ChatManager>.Instance.ActiveRoom;

        if (!Manager<ChatManager>.Instance.IsRegistered)
            UpdateTab("UsernameContent");

        else if (activeRoom != null)
            activeRoom.EnterRoom();

        else
            UpdateTab("ChatRoomsContent");
    }
}
