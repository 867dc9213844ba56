/*
 * Holds the chat player's identity and drives an IRC connection and its chat rooms, showing
 * progress and feedback messages through MenuManager. Initialize must run first, because it
 * initializes the connection, the word filter and each room with the shared connection, and Update
 * then pumps the connection every frame. The nickname is checked by the word filter and paired
 * with a generated code to form the name used on the server. SetData and GetData restore and store
 * that identity, and the pause and quit handlers reset or close the chat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatManager : Manager<ChatManager>
{
	[SerializeField]
	private int maxMessages = 150;
	[SerializeField]
	private int maxNewMessages = 99;
	[SerializeField]
	private float timeBetweenMessages = 2f;
	[SerializeField]
	private IrcConnection irc;
	[SerializeField]
	private WordFilter wordFilter = new WordFilter();
	[SerializeField]
	private ChatRoomList chatRooms = new ChatRoomList();

	private string nickname;
	private string uniqueCode;
	private string formattedNickname;

	public int MaxMessages { get { return maxMessages; } }
	public int MaxNewMessages { get { return maxNewMessages; } }
	public float TimeBetweenMessages { get { return timeBetweenMessages; } }
	public WordFilter WordFilter { get { return wordFilter; } }
	public List<ChatRoom> ChatRooms { get { return chatRooms.List; } }
	public string Nickname { get { return nickname; } }
	public string FormattedNickname { get { return formattedNickname; } }
	public bool IsConnected { get { return irc.ConnectionState == IrcConnection.ConnectionStates.Registered; } }
	public bool HasConnectionError { get { return irc.ConnectionState == IrcConnection.ConnectionStates.Error; } }
	public bool HasNicknameError { get { return irc.ConnectionState == IrcConnection.ConnectionStates.ErroneusNickname; } }
	public bool IsDisconnected { get { return irc.ConnectionState == IrcConnection.ConnectionStates.Disconnected; } }
	public bool IsRegistered { get { return !string.IsNullOrEmpty(nickname); } }
	/// <summary>
	/// Null when not registered on the server; otherwise the first room whose state is InRoom, or
	/// null if none is.
	/// </summary>
	public ChatRoom ActiveRoom { get { return IsConnected ? chatRooms.List.Find(r => r.RoomState == ChatRoom.RoomStates.InRoom) : null; } }

	public override void Initialize()
	{
		base.Initialize();
	
		irc.Initialize();
		wordFilter.Initialize();
		// Each room gets the same IrcConnection instance.
		chatRooms.List.HandleAction(r => r.Initialize(irc));
	}

	public void Connect()
	{
		irc.Connect(formattedNickname, nickname);
		
		((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.ConnectingToChat);
		Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
	}

	public void GetChannels()
	{
		// Every room's ChannelInfoReceived flag is reset before the new channel list is requested.
		chatRooms.List.HandleAction(r => r.ChannelInfoReceived = false);
		
		irc.GetChannels();

		((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.RetrievingRooms);
		Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
	}

	public bool RegisterNickname(string nickname)
	{
		// A nickname the filter rejects leaves the stored identity unchanged and returns false.
		if (!wordFilter.ContainsBadLanguage(nickname))
		{
			this.nickname = nickname;
			// The code length is 15 minus the nickname length, so "Bob" gets a 12-character code;
			// the formatted name swaps spaces for underscores, so "Big Bob" becomes "Big_Bob|"
			// followed by the code.
			this.uniqueCode = CodeGenerator.Generate(15 - nickname.Length);
			this.formattedNickname = string.Format("{0}|{1}", nickname.Replace(' ', '_'), uniqueCode);
			
			// The fields are set before the save and the nick update, so both run after the new
			// values are in place.
			HandleData.SaveGame();
			irc.UpdateNick();
			
			return true;
		}
		else
		{
			return false;
		}
	}

	void Update()
	{
		// Runs the connection's server update once per frame for as long as this component is
		// updating.
		irc.UpdateServer();
	}

	public void HandleError(FeedbackMessage.MessageTypes messageType)
    {
		((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(messageType);
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
        ((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).StartTab = InventoryPopup.TabPaths.InventoryTab;

    }

    public void HandleNicknameError(FeedbackMessage.MessageTypes messageType)
    {
		((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(messageType);
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
        // The connection is closed before the chat tab switches back to the username screen, so
        // the player can pick a new nickname.
        Disconnect();

        ((ChatTab)((InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.ChatTab]).UpdateTab("UsernameContent");
    }

	protected override void SetData()
	{
		nickname = saveData.Get("Username");

		// The unique code is read, and the formatted name rebuilt in the RegisterNickname format,
		// only when a saved nickname exists.
		if (!string.IsNullOrEmpty(nickname))
		{
			uniqueCode = saveData.Get("UniqueCode");
			formattedNickname = string.Format("{0}|{1}", nickname.Replace(' ', '_'), uniqueCode);
		}
	}

	public override void GetData(Hashtable data)
	{
		// Empty values are not written, so an unregistered player stores no identity keys.
		saveData.SetIf("Username", nickname, !string.IsNullOrEmpty(nickname));
		saveData.SetIf("UniqueCode", uniqueCode, !string.IsNullOrEmpty(uniqueCode));

		base.GetData(data);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Nothing is done while the connection is still up or when no nickname is registered.
		if (irc.IsConnected || !IsRegistered) return;

		if (!pauseStatus)
		{
			InventoryPopup popup = (InventoryPopup)Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup");

			if (popup.Enabled && popup.SelectedPath == InventoryPopup.TabPaths.ChatTab)
			{
				// On resume, with the popup open on the chat tab, every room is left and the room
				// list is shown, unless the username screen is currently active.
				chatRooms.List.HandleAction(r => r.Leave(false));

				if (!((ChatTab)popup.Tabs[InventoryPopup.TabPaths.ChatTab]).Content["UsernameContent"].Enabled)
				{
					((ChatTab)popup.Tabs[InventoryPopup.TabPaths.ChatTab]).UpdateTab("ChatRoomsContent");
				}
			}
		}
	}

	public void Disconnect()
	{
		irc.Disconnect();
	}

	void OnApplicationQuit()
	{
		Disconnect();
	}
}
