/*
 * Connects the chat system to an IRC server. Initialize maps each ChatManager room by channel id,
 * and Connect creates the client, wires its events and logs in as a plain client or with a server
 * account. UpdateServer asks the client to listen once. The event handlers then update
 * connectionState, enter a room after the join that was requested, and register channels with
 * ChanServ when logged in as a server. They also pass list results and channel messages to the
 * matching ChatRoom and report nickname rejections.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using yIRC;

[Serializable]
public class IrcConnection : BaseClass
{
	// ------------- PUBLIC ENUMS -------------
	public enum UserTypes
	{
		Client,
		Server
	}

	public enum ConnectionStates
	{
		Disconnected,
		Connected,
		Registered,
		Error,
		ErroneusNickname
	}

	// ------------- PRIVATE FIELDS -------------
	[SerializeField]
	private bool handleDebugging = false;
	[SerializeField]
	private string server;
	[SerializeField]
	private int port;
	[SerializeField]
	private string baseChannel;

	private IrcClient client;
	private List<string> channels = new List<string>();
	/// <summary>
	/// Keyed by ChannelId and filled only by Initialize; it routes list replies and channel
	/// messages to their rooms.
	/// </summary>
	private Dictionary<string, ChatRoom> chatRooms = new Dictionary<string, ChatRoom>();
	/// <summary>
	/// Holds the room from the last JoinChannel call until its join event arrives. Only one room
	/// can be pending at a time.
	/// </summary>
	private ChatRoom roomToJoin;
	private ConnectionStates connectionState;
	private UserTypes userType;

	// ------------- PUBLIC PROPERTIES -------------
	public bool IsConnected
	{
		get
		{
			return client != null && client.IsConnected;
		}
	}

	public void UpdateNick()
	{
		if( IsConnected )
		{
			// Sends the ChatManager's formatted nickname. If the server rejects it, OnRawMessage
			// reports the error, because the state is then Registered.
			this.client.Nick(Manager<ChatManager>.Instance.FormattedNickname);
		}
	}

	public ConnectionStates ConnectionState
	{
		get
		{
			return this.connectionState;
		}
	}

	// ------------- BASECLASS METHODS -------------
	public override void Initialize()
	{
		this.channels.Clear();
		this.chatRooms.Clear();

		// Credentials are set before ChannelId is read. A repeated ChannelId makes Dictionary.Add
		// throw.
		foreach( ChatRoom chatRoom in Manager<ChatManager>.Instance.ChatRooms )
		{
			chatRoom.SetCredentials(this.baseChannel);
			this.channels.Add(chatRoom.ChannelId);
			this.chatRooms.Add(chatRoom.ChannelId, chatRoom);
		}
	}

	// ------------- PUBLIC METHODS -------------
	public void Connect(string username, string realname, string password = null, UserTypes userType = UserTypes.Client)
	{
		// Stored even when already connected, so it changes how later join events are handled
		// without a new login.
		this.userType = userType;

		if( !IsConnected )
		{
			this.client = new IrcClient();

			this.client.Encoding = System.Text.Encoding.UTF8;
			this.client.SendDelay = 200;
			this.client.ActiveChannelSyncing = true;

			// Handlers are attached before Connect so that events raised during connection and
			// login are caught.
			this.client.OnConnectionError += new EventHandler( OnConnectionError );
			this.client.OnConnected += new EventHandler( OnConnected );
			this.client.OnDisconnected += new EventHandler( OnDisconnected );
			this.client.OnError += new ErrorEventHandler( OnError );
			this.client.OnRawMessage += new IrcEventHandler( OnRawMessage );
			this.client.OnQueryMessage += new IrcEventHandler( OnQueryMessage );
			this.client.OnRegistered += new EventHandler( OnRegistered );
			this.client.OnJoin += new JoinEventHandler ( OnChannelJoined );
			this.client.OnList += new ListEventHandler( OnListHandled );
			this.client.Connect( this.server, this.port );

			switch( userType )
			{
			case UserTypes.Client:
				this.client.Login(username, realname, 0);
				break;
			case UserTypes.Server:
				this.client.Login(username, realname, 0, username, password);
				break;
			}
		}
	}

	private void OnConnected( object sender, System.EventArgs e )
	{
		this.connectionState = ConnectionStates.Connected;
	}

	private void OnConnectionError( object sender, System.EventArgs e )
	{
		this.connectionState = ConnectionStates.Error;
	}

	private void OnRegistered( object sender, System.EventArgs e )
	{
		this.connectionState = ConnectionStates.Registered;
	}

	private void OnDisconnected( object sender, System.EventArgs e )
	{
		this.connectionState = ConnectionStates.Disconnected;
	}

	public void Disconnect()
	{
		if( IsConnected )
		{
			this.client.Quit();
			this.client.Disconnect();
		}
	}

	public void GetChannels()
	{
		// The replies come back through OnListHandled.
		this.channels.HandleAction((c) => {
			this.client.List(c);
		});
	}

	public void JoinChannel(ChatRoom chatRoom)
	{
		// Remembered before Join so that OnChannelJoinedAsClient can recognise this room when its
		// join event arrives.
		this.roomToJoin = chatRoom;
		this.client.Join(chatRoom.ChannelId, chatRoom.ChannelPassword);
	}

	public void SendMessage(string message, ChatRoom chatRoom)
	{
		this.client.SendMessage(SendType.Message, chatRoom.ChannelId, message);
	}

	public void LeaveChannel(ChatRoom chatRoom)
	{
		this.client.Part(chatRoom.ChannelId);
	}

	public void UpdateServer()
	{
		if( IsConnected )
		{
			this.client.ListenOnce(false);
		}
	}

	// ------------- EVENT HANDLERS -------------
	private void OnChannelJoined( object sender, JoinEventArgs e )
	{
		// Joins for channels that are not in the ChatManager list are ignored.
		ChatRoom chatRoom = Manager<ChatManager>.Instance.ChatRooms.Find((r) => r.ChannelId == e.Channel);

		if( chatRoom != null )
		{
			switch( this.userType )
			{
			case UserTypes.Client:
				OnChannelJoinedAsClient(chatRoom);
				break;
			case UserTypes.Server:
				// Server joins register the channel and set its key, limit and guard.
				OnChannelJoinedAsServer(chatRoom);
				break;
			}
		}
	}

	private void OnChannelJoinedAsClient(ChatRoom chatRoom)
	{
		// Only the requested room is entered. The pending request is then cleared, so a later join
		// event for the same room does not enter it again.
		if( this.roomToJoin == chatRoom )
		{
			chatRoom.EnterRoom();
			this.roomToJoin = null;
		}
	}

	/// <summary>
	/// Sends raw ChanServ commands that register the channel with its password, lock the +k key and
	/// +l user-limit modes, and turn guard on.
	/// </summary>
	private void OnChannelJoinedAsServer(ChatRoom chatRoom)
	{
		this.client.WriteLine(string.Format("ChanServ REGISTER {0} {1}", chatRoom.ChannelId, chatRoom.ChannelPassword));
		this.client.WriteLine(string.Format("ChanServ SET {0} MLOCK +k {1}", chatRoom.ChannelId, chatRoom.ChannelPassword));
		this.client.WriteLine(string.Format("ChanServ SET {0} MLOCK +l {1}", chatRoom.ChannelId, chatRoom.UserLimit));
		this.client.WriteLine(string.Format("ChanServ SET {0} guard on", chatRoom.ChannelId));
	}

	private void OnListHandled( object sender, ListEventArgs e )
	{
		if( chatRooms.ContainsKey(e.Data.Channel) )
		{
			this.chatRooms[e.Data.Channel].UpdateInformation(e.ListInfo);
		}
	}

	private void OnError( object sender, ErrorEventArgs e )
	{
		Debug.LogError (string.Format("[Error={0}] {1}", e.Data.Type, e.ErrorMessage));
	}

	private void OnRawMessage( object sender, IrcEventArgs e )
	{
		if( this.handleDebugging )
		{
			Debug.Log (string.Format("[RawMessage={0}] {1}", e.Data.Type, e.Data.Message));
		}

		switch( e.Data.Type )
		{
		case ReceiveType.ChannelMessage:
			// Channel messages reach a ChatRoom only in play mode, and only for channels mapped by
			// Initialize.
			if( Application.isPlaying )
			{
				if( chatRooms.ContainsKey(e.Data.Channel) )
				{
					chatRooms[e.Data.Channel].Receive(e);
				}
			}
			break;
		case ReceiveType.ErrorMessage:
			// 432 is the IRC reply for an erroneous nickname. The ChatManager is told only when
			// the reply follows registration, as after UpdateNick; a rejection during login only
			// changes the state.
			if ((int)e.Data.ReplyCode == 432)
			{
				if (connectionState == ConnectionStates.Registered)
				{
					Manager<ChatManager>.Instance.HandleNicknameError(FeedbackMessage.MessageTypes.IrcNicknameError);
				}
				connectionState = ConnectionStates.ErroneusNickname;
			}
			break;
		}
	}

	private void OnQueryMessage( object sender, IrcEventArgs e )
	{
		if( this.handleDebugging )
		{
			Debug.Log (string.Format("[QueryMessage={0}] {1}", e.Data.Type, e.Data.Message));
		}
	}
}
