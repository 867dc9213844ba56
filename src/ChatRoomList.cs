using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chat rooms set up on the ChatManager.
/// </summary>
[Serializable]
public class ChatRoomList
{
	[SerializeField]
	private List<ChatRoom> list = new List<ChatRoom>();

	/// <summary>
	/// The rooms, in the order the room list shows them.
	/// </summary>
	public List<ChatRoom> List { get { return this.list; } }
}
