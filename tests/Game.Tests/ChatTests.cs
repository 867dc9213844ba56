/*
 * Runs the chat against a one-connection IRC server that the test hosts on a loopback port, and
 * checks both the lines the game sends and how it reads the replies. Chat points the game at that
 * port through the GAME_CHAT_SERVER environment variable and then starts it. Dispose disconnects
 * the chat, clears the variable and stops the listener, in that order. The server thread records
 * every line under a lock, so the test can poll Received from the game loop while the thread is
 * still writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The IRC chat against a small IRC server on 127.0.0.1 run by the test.
/// </summary>
public class ChatTests : GameTest
{
	/// <summary>
	/// Answers the lines an IRC client sends: the welcome after USER, the LIST rows, the JOIN echo
	/// followed by another user's line, and nothing to PRIVMSG. Keeps every line received.
	/// </summary>
	private sealed class IrcServer
	{
		/// <summary>
		/// Port 0 lets the OS pick a free port, and Port reads the chosen one back once the
		/// listener has started.
		/// </summary>
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		/// <summary>
		/// Shared between the server thread and the test, so every access to it locks it.
		/// </summary>
		private readonly List<string> received = new List<string>();
		/// <summary>
		/// Holds the nick from the last NICK line; replies sent before any NICK arrives use "*"
		/// instead.
		/// </summary>
		private string nick = "*";

		public IrcServer()
		{
			this.listener.Start();
			// The background thread blocks in AcceptTcpClient until a client connects or Stop ends
			// the listener.
			new Thread(this.Serve) { IsBackground = true }.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; }
		}

		public string[] Received
		{
			// Returns a copy, so callers can index it while the thread keeps adding lines.
			get { lock (this.received) return this.received.ToArray(); }
		}

		public void Stop()
		{
			// Once the listener is stopped the port refuses connections, and a pending
			// AcceptTcpClient throws SocketException, which Serve ignores.
			this.listener.Stop();
		}

		private void Serve()
		{
			try
			{
				// Only one client is served; when it disconnects, ReadLine returns null and the
				// thread ends.
				using (TcpClient client = this.listener.AcceptTcpClient())
				using (StreamReader reader = new StreamReader(client.GetStream()))
				using (StreamWriter writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true })
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						lock (this.received) this.received.Add(line);
						// Splits on single spaces, so parts[1] is the first argument: "LIST
						// #island_en" gives "#island_en".
						string[] parts = line.Split(' ');
						switch (parts[0])
						{
						case "NICK":
							this.nick = parts[1];
							break;
						case "USER":
							writer.WriteLine(":irc.test 001 " + this.nick + " :Welcome");
							break;
						case "LIST":
							// Reply 322 is a LIST row with the user count 7, and 323 ends the
							// list; the test expects the room to show this count as "7/50".
							writer.WriteLine(":irc.test 322 " + this.nick + " " + parts[1] + " 7 :Island talk");
							writer.WriteLine(":irc.test 323 " + this.nick + " :End of LIST");
							break;
						case "JOIN":
							// Echoes the join, then sends a line from another user, so the room
							// gets exactly one message without the test sending anything.
							writer.WriteLine(":" + this.nick + "!u@host JOIN " + parts[1]);
							writer.WriteLine(":Sea_Dog|Q1w2E!u@host PRIVMSG " + parts[1] + " :Ahoy there");
							break;
						}
					}
				}
			}
			catch (IOException)
			{
			}
			catch (SocketException)
			{
			}
		}
	}

	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own server and port.
	/// </summary>
	private readonly IrcServer server = new IrcServer();

	public override void Dispose()
	{
		// The manager is null if the test ended before the game was started.
		Manager<ChatManager>.Instance?.Disconnect();
		// Cleared so that later tests in the process are not pointed at this test's stopped port.
		Environment.SetEnvironmentVariable("GAME_CHAT_SERVER", null);
		this.server.Stop();
		base.Dispose();
	}

	/// <summary>
	/// Starts the game with the chat's server on the test's loopback port; the chat tab is not
	/// offered, so the test makes the calls its username and room panels make.
	/// </summary>
	private ChatManager Chat()
	{
		Environment.SetEnvironmentVariable("GAME_CHAT_SERVER", "127.0.0.1:" + this.server.Port);
		StartOwned();
		Play();
		PlayIntro();
		return Manager<ChatManager>.Instance;
	}

	[Fact]
	public void Chat_ConnectListJoinAndTalk()
	{
		ChatManager chat = Chat();
		ChatRoom room = chat.ChatRooms[0];

		// The first name is refused and the second accepted, so only "Big Cat" reaches the server.
		Assert.False(chat.RegisterNickname("Big C r a p"));
		Assert.True(chat.RegisterNickname("Big Cat"));
		chat.Connect();
		RunUntil(() => chat.IsConnected, 2000);
		chat.GetChannels();
		// While the LIST reply is awaited, the RetrievingRooms progress message is the current
		// message, as checked below.
		RunUntil(() => room.ChannelInfoReceived, 2000);

		Assert.Equal("#island_en", room.ChannelId);
		Assert.Equal("7/50", room.NumberOfUsersFormatted);
		Assert.Equal(ProgressMessage.MessageTypes.RetrievingRooms, ((ProgressMessage)Manager<MenuManager>.Instance.Messages.Current).MessageType);

		room.Join();
		RunUntil(() => room.Messages.Count == 1, 2000);
		room.Send("Hello");
		// The thread records lines on its own schedule, so the test waits until the last recorded
		// line is the PRIVMSG before comparing the whole list.
		RunUntil(() => this.server.Received.Length > 0 && this.server.Received[this.server.Received.Length - 1].StartsWith("PRIVMSG"), 2000);

		Assert.Equal(ChatRoom.RoomStates.InRoom, room.RoomState);
		Assert.Same(room, chat.ActiveRoom);
		Assert.Equal("Sea Dog", room.Messages[0].Realname);
		Assert.False(room.Messages[0].IsPlayer);
		Assert.Equal("Big Cat", room.Messages[1].Realname);
		Assert.True(room.Messages[1].IsPlayer);
		// NICK and USER carry the formatted nickname, while the real-name field of USER keeps the
		// name as it was typed.
		Assert.Equal(new[] { "NICK " + chat.FormattedNickname, "USER " + chat.FormattedNickname + " 0 * :Big Cat", "LIST #island_en", "JOIN #island_en", "PRIVMSG #island_en :Hello" }, this.server.Received);
		Assert.Equal("Big Cat", Prime31.Json.decode(PlayerPrefs.GetString(HandleData.SAVE_ID)).ToHashtable().GetHashtable("ChatManager").Get("Username"));
	}

	[Fact]
	public void Chat_UnreachableServerReportsConnectionError()
	{
		ChatManager chat = Chat();
		// With the listener stopped, the connection attempt fails, and one step is enough for the
		// error flag to be set.
		this.server.Stop();
		chat.RegisterNickname("Big Cat");

		chat.Connect();
		Host.Step();

		Assert.True(chat.HasConnectionError);
		Assert.False(chat.IsConnected);
	}
}
