using System;
using System.Collections.Generic;
using UnityEngine;

using yIRC;

/// <summary>
/// One IRC channel the player can join: its credentials, the user count the server lists, the
/// messages said while the player is in it and how many of them the player has not seen.
/// </summary>
[Serializable]
public class ChatRoom
{
	public enum RoomStates
	{
		Available,
		Full,
		InRoom
	}

	[SerializeField]
	private string id = string.Empty;
	[SerializeField]
	private string displayName = string.Empty;
	[SerializeField]
	private string channelPassword = string.Empty;
	[SerializeField]
	private int userLimit = 50;

	private IrcConnection irc;
	private string channelId = string.Empty;
	private RoomStates roomState;
	private int numberOfUsers;
	private int newMessages;
	private bool channelInfoReceived;
	/// <summary>
	/// True while the player looks at this room; false after going back to the room list.
	/// </summary>
	private bool isViewing;
	private List<ChatMessage> messages = new List<ChatMessage>();

	/// <summary>
	/// The channel name on the server, the base channel followed by the room's id.
	/// </summary>
	public string ChannelId { get { return this.channelId; } }
	public string ChannelPassword { get { return this.channelPassword; } }
	public int UserLimit { get { return this.userLimit; } }
	public string DisplayName { get { return this.displayName; } }
	public RoomStates RoomState { get { return this.roomState; } }
	/// <summary>
	/// Messages in the order they were said, the oldest first; at most ChatManager.MaxMessages.
	/// </summary>
	public List<ChatMessage> Messages { get { return this.messages; } }
	/// <summary>
	/// Messages received while the player was not looking at the room.
	/// </summary>
	public int NewMessages { get { return this.newMessages; } }
	/// <summary>
	/// Set when the server's list reply for the channel arrived; ChatManager clears it before asking.
	/// </summary>
	public bool ChannelInfoReceived { get { return this.channelInfoReceived; } set { this.channelInfoReceived = value; } }
	/// <summary>
	/// Users in the channel against the room's limit, e.g. "12/50".
	/// </summary>
	public string NumberOfUsersFormatted { get { return string.Format("{0}/{1}", this.numberOfUsers, this.userLimit); } }

	private ChatTab ChatTab
	{
		get
		{
			// The chat tab is only built when the inventory offers it.
			InventoryPopup popup = Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup") as InventoryPopup;
			Tab tab = null;
			return (popup != null && popup.Tabs.TryGetValue(InventoryPopup.TabPaths.ChatTab, out tab)) ? tab as ChatTab : null;
		}
	}

	private bool IsViewed
	{
		get
		{
			ChatTab chatTab = this.ChatTab;
			return this.isViewing && chatTab != null && chatTab.Content["ChatRoomContent"].Enabled;
		}
	}

	/// <summary>
	/// Binds the room to the connection and starts it empty and not joined.
	/// </summary>
	public void Initialize(IrcConnection irc)
	{
		this.irc = irc;
		this.roomState = RoomStates.Available;
		this.numberOfUsers = 0;
		this.newMessages = 0;
		this.channelInfoReceived = false;
		this.isViewing = false;
		this.messages.Clear();
	}

	/// <summary>
	/// Builds the channel name from the server's base channel, e.g. "#island" and "_en" give
	/// "#island_en".
	/// </summary>
	public void SetCredentials(string baseChannel)
	{
		this.channelId = (baseChannel ?? string.Empty) + this.id;

		if (!this.channelId.StartsWith("#"))
			this.channelId = "#" + this.channelId;
	}

	/// <summary>
	/// Takes the user count from the server's list reply; a room the player is not in becomes Full
	/// at its user limit.
	/// </summary>
	public void UpdateInformation(ChannelInfo channelInfo)
	{
		this.numberOfUsers = channelInfo.UserCount;
		this.channelInfoReceived = true;

		if (this.roomState != RoomStates.InRoom)
			this.roomState = (this.userLimit > 0 && this.numberOfUsers >= this.userLimit) ? RoomStates.Full : RoomStates.Available;
	}

	/// <summary>
	/// Asks the server to join; the room is entered when the join reply arrives. A room already
	/// joined is entered at once.
	/// </summary>
	public void Join()
	{
		if (this.roomState == RoomStates.InRoom)
		{
			EnterRoom();
		}
		else if (this.roomState == RoomStates.Full)
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.IrcChannelFull);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
		}
		else
		{
			this.irc.JoinChannel(this);
		}
	}

	/// <summary>
	/// Marks the room joined and shows it in the chat tab; its messages count as seen.
	/// </summary>
	public void EnterRoom()
	{
		if (this.roomState != RoomStates.InRoom)
			this.numberOfUsers++;

		this.roomState = RoomStates.InRoom;
		this.isViewing = true;
		this.newMessages = 0;

		ChatTab chatTab = this.ChatTab;
		if (chatTab != null)
		{
			((ChatRoomContent)chatTab.Content["ChatRoomContent"]).UpdateRoom(this);
			chatTab.UpdateTab("ChatRoomContent");
		}

		RefreshChatButton();
	}

	/// <summary>
	/// Goes back to the room list but stays in the channel, so later messages count as new.
	/// </summary>
	public void ExitRoom()
	{
		this.isViewing = false;
	}

	/// <summary>
	/// Leaves the channel and forgets its messages.
	/// </summary>
	/// <param name="handleUI">
	///		True to show the room list again, which asks the server for fresh user counts.
	/// </param>
	public void Leave(bool handleUI)
	{
		if (this.roomState != RoomStates.InRoom)
			return;

		if (this.irc != null && this.irc.IsConnected)
			this.irc.LeaveChannel(this);

		this.roomState = RoomStates.Available;
		this.numberOfUsers = Mathf.Max(0, this.numberOfUsers - 1);
		this.isViewing = false;
		this.newMessages = 0;
		this.messages.Clear();

		RefreshChatButton();

		if (handleUI)
		{
			ChatTab chatTab = this.ChatTab;
			if (chatTab != null)
				chatTab.UpdateTab("ChatRoomsContent");
		}
	}

	/// <summary>
	/// Says a line in the channel. The server does not echo the player's own lines, so the line is
	/// added here.
	/// </summary>
	public void Send(string message)
	{
		if (this.roomState != RoomStates.InRoom || string.IsNullOrEmpty(message))
			return;

		this.irc.SendMessage(message, this);
		AddMessage(new ChatMessage(Manager<ChatManager>.Instance.FormattedNickname, message, true));
	}

	/// <summary>
	/// Adds a line another user said in the channel.
	/// </summary>
	public void Receive(IrcEventArgs e)
	{
		AddMessage(new ChatMessage(e.Data.Nick, e.Data.Message, e.Data.Nick == Manager<ChatManager>.Instance.FormattedNickname));
	}

	private void AddMessage(ChatMessage chatMessage)
	{
		this.messages.Add(chatMessage);

		// The oldest lines go first once the room holds more than the chat shows.
		while (this.messages.Count > Manager<ChatManager>.Instance.MaxMessages)
			this.messages.RemoveAt(0);

		if (IsViewed)
		{
			this.ChatTab.Content["ChatRoomContent"].Refresh();
		}
		else
		{
			this.newMessages++;
			RefreshChatButton();
		}
	}

	private void RefreshChatButton()
	{
		if (Manager<MenuManager>.Instance.InGameMenu != null && Manager<MenuManager>.Instance.InGameMenu.ChatButton != null)
			Manager<MenuManager>.Instance.InGameMenu.ChatButton.Refresh();
	}
}
