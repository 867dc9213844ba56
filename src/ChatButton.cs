/*
 * Chat entry button that shows a marker while any chat room has new messages and points the
 * inventory popup at the chat tab.
 */
using UnityEngine;

public class ChatButton : UIObject 
{
	#region UIElement Functions

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Floater", CachedTransform.FindChild("Floater"));
	}

	public override void Enable()
	{
		base.Enable();

		Refresh();
	}

	public override void Refresh()
	{
		int numberOfNewMessages = 0;
		// Totals NewMessages over all rooms; the floater shows when IsPositive holds for that
		// total.
		Manager<ChatManager>.Instance.ChatRooms.HandleAction(r =>  numberOfNewMessages += r.NewMessages);

		cachedTransforms["Floater"].gameObject.SetActive(numberOfNewMessages.IsPositive());
	}

	public void OpenChat()
	{
		Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup").StartTab = InventoryPopup.TabPaths.ChatTab;
	}

	#endregion
}
