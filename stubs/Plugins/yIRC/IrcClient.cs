// Replaces yIRC's IrcClient (a port of SmartIrc4net): an IRC client over TCP that the game polls each frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace yIRC
{
	/// <summary>
	/// An IRC connection driven from the game's thread: outgoing lines are queued and sent at most one per
	/// <see cref="SendDelay"/>; <see cref="ListenOnce"/> reads one server line, answers PING and raises the events.
	/// </summary>
	public class IrcClient
	{
		private TcpClient tcpClient;
		private NetworkStream stream;
		private readonly List<byte> received = new List<byte>();
		private readonly Queue<string> sendQueue = new Queue<string>();
		private readonly Stopwatch clock = Stopwatch.StartNew();
		private long nextSendTime;

		/// <summary>
		/// Text encoding of the lines sent and received.
		/// </summary>
		public Encoding Encoding { get; set; }
		/// <summary>
		/// Milliseconds between two sent lines.
		/// </summary>
		public int SendDelay { get; set; }
		/// <summary>
		/// Whether channel state is tracked; kept as set, the game reads channels through its own events.
		/// </summary>
		public bool ActiveChannelSyncing { get; set; }

		/// <summary>
		/// True between a successful <see cref="Connect"/> and the end of the connection.
		/// </summary>
		public bool IsConnected { get; private set; }

		public event EventHandler OnConnected;
		public event EventHandler OnConnectionError;
		public event EventHandler OnDisconnected;
		public event EventHandler OnRegistered;
		public event ErrorEventHandler OnError;
		public event IrcEventHandler OnRawMessage;
		public event IrcEventHandler OnQueryMessage;
		public event JoinEventHandler OnJoin;
		public event ListEventHandler OnList;

		/// <summary>
		/// A client with Latin-1 text and no send delay.
		/// </summary>
		public IrcClient()
		{
			this.Encoding = Encoding.Latin1;
		}

		/// <summary>
		/// Opens the TCP connection; raises OnConnected, or OnConnectionError when the server can't be reached.
		/// </summary>
		public void Connect(string address, int port)
		{
			try
			{
				this.tcpClient = new TcpClient();
				if (!this.tcpClient.ConnectAsync(address, port).Wait(10000))
					throw new SocketException((int)SocketError.TimedOut);
				this.stream = this.tcpClient.GetStream();
			}
			catch (Exception exception) when (exception is SocketException || exception is AggregateException || exception is ArgumentException)
			{
				this.Close();
				this.Raise(this.OnConnectionError);
				return;
			}

			this.IsConnected = true;
			this.Raise(this.OnConnected);
		}

		/// <summary>
		/// Registers with the server: PASS (when a password is given), NICK and USER.
		/// </summary>
		public void Login(string nick, string realname, int usermode, string username = null, string password = null)
		{
			if (!string.IsNullOrEmpty(password))
				this.WriteLine("PASS " + password);
			this.Nick(nick);
			string user = string.IsNullOrEmpty(username) ? nick : username.Replace(" ", string.Empty);
			this.WriteLine(string.Format("USER {0} {1} * :{2}", user, usermode, realname));
		}

		/// <summary>
		/// Changes the nick.
		/// </summary>
		public void Nick(string newnick)
		{
			this.WriteLine("NICK " + newnick);
		}

		/// <summary>
		/// Joins a channel, with its key when given.
		/// </summary>
		public void Join(string channel, string key)
		{
			this.WriteLine(string.IsNullOrEmpty(key) ? "JOIN " + channel : "JOIN " + channel + " " + key);
		}

		/// <summary>
		/// Leaves a channel.
		/// </summary>
		public void Part(string channel)
		{
			this.WriteLine("PART " + channel);
		}

		/// <summary>
		/// Asks the server for the channel's LIST row.
		/// </summary>
		public void List(string channel)
		{
			this.WriteLine("LIST " + channel);
		}

		/// <summary>
		/// Sends text to a channel or nick as PRIVMSG.
		/// </summary>
		public void SendMessage(SendType type, string destination, string message)
		{
			this.WriteLine(string.Format("PRIVMSG {0} :{1}", destination, message));
		}

		/// <summary>
		/// Leaves the server.
		/// </summary>
		public void Quit()
		{
			this.WriteLine("QUIT");
		}

		/// <summary>
		/// Queues a raw line; it goes out when the send delay allows.
		/// </summary>
		public void WriteLine(string data)
		{
			this.sendQueue.Enqueue(data);
			this.Flush(false);
		}

		/// <summary>
		/// Sends what is still queued, closes the connection and raises OnDisconnected.
		/// </summary>
		public void Disconnect()
		{
			if (!this.IsConnected)
				return;

			this.Flush(true);
			this.Close();
			this.Raise(this.OnDisconnected);
		}

		/// <summary>
		/// Sends due lines, then handles one received line; without blocking it returns at once when no whole line
		/// has arrived.
		/// </summary>
		public void ListenOnce(bool blocking)
		{
			this.Flush(false);
			string line = this.ReadLine(blocking);
			if (line != null)
				this.HandleLine(line);
		}

		private string ReadLine(bool blocking)
		{
			byte[] buffer = new byte[4096];
			while (this.IsConnected)
			{
				int end = this.received.IndexOf((byte)'\n');
				if (end >= 0)
				{
					string line = this.Encoding.GetString(this.received.GetRange(0, end).ToArray()).TrimEnd('\r');
					this.received.RemoveRange(0, end + 1);
					return line;
				}

				int read;
				try
				{
					if (!blocking && !this.stream.DataAvailable)
						return null;
					read = this.stream.Read(buffer, 0, buffer.Length);
				}
				catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException)
				{
					read = 0;
				}

				if (read <= 0)
				{
					this.LoseConnection();
					return null;
				}
				for (int i = 0; i < read; i++)
					this.received.Add(buffer[i]);
			}
			return null;
		}

		private void HandleLine(string line)
		{
			string[] parts;
			IrcMessageData data = Parse(line, out parts);

			if (parts.Length > 0 && parts[0] == "PING")
			{
				this.Send("PONG :" + (data.Message ?? (parts.Length > 1 ? parts[1] : string.Empty)));
				return;
			}

			if (this.OnRawMessage != null)
				this.OnRawMessage(this, new IrcEventArgs(data));

			switch (data.Type)
			{
			case ReceiveType.Login:
				if (data.ReplyCode == ReplyCode.Welcome)
					this.Raise(this.OnRegistered);
				break;
			case ReceiveType.QueryMessage:
				if (this.OnQueryMessage != null)
					this.OnQueryMessage(this, new IrcEventArgs(data));
				break;
			case ReceiveType.Join:
				if (this.OnJoin != null)
					this.OnJoin(this, new JoinEventArgs(data, data.Channel, data.Nick));
				break;
			case ReceiveType.List:
				int userCount;
				int.TryParse(parts.Length > 3 ? parts[3] : null, out userCount);
				ChannelInfo info = new ChannelInfo { Channel = data.Channel, UserCount = userCount, Topic = data.Message };
				if (this.OnList != null)
					this.OnList(this, new ListEventArgs(data, info));
				break;
			case ReceiveType.Error:
				if (this.OnError != null)
					this.OnError(this, new ErrorEventArgs(data, data.Message));
				break;
			}
		}

		/// <summary>
		/// Splits a line into prefix, command with its parameters (parts) and trailing text, and classifies it.
		/// </summary>
		private static IrcMessageData Parse(string line, out string[] parts)
		{
			IrcMessageData data = new IrcMessageData { RawMessage = line };
			string rest = line;
			if (rest.StartsWith(":"))
			{
				int space = rest.IndexOf(' ');
				data.From = space > 0 ? rest.Substring(1, space - 1) : rest.Substring(1);
				rest = space > 0 ? rest.Substring(space + 1) : string.Empty;
				int bang = data.From.IndexOf('!');
				data.Nick = bang >= 0 ? data.From.Substring(0, bang) : data.From;
			}

			int trailing = rest.IndexOf(" :");
			if (trailing >= 0)
			{
				data.Message = rest.Substring(trailing + 2);
				rest = rest.Substring(0, trailing);
			}
			else if (rest.StartsWith(":"))
			{
				data.Message = rest.Substring(1);
				rest = string.Empty;
			}

			parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string command = parts.Length > 0 ? parts[0] : string.Empty;
			int code;
			if (command.Length == 3 && int.TryParse(command, out code))
			{
				data.ReplyCode = (ReplyCode)code;
				if (code == (int)ReplyCode.List)
				{
					data.Type = ReceiveType.List;
					data.Channel = parts.Length > 2 ? parts[2] : null;
				}
				else if (code >= 400 && code < 600)
					data.Type = ReceiveType.ErrorMessage;
				else if (code >= 1 && code <= 5)
					data.Type = ReceiveType.Login;
				else
					data.Type = ReceiveType.Info;
				return data;
			}

			string target = parts.Length > 1 ? parts[1] : data.Message;
			switch (command)
			{
			case "PRIVMSG":
				data.Type = IsChannel(target) ? ReceiveType.ChannelMessage : ReceiveType.QueryMessage;
				data.Channel = IsChannel(target) ? target : null;
				break;
			case "JOIN":
				data.Type = ReceiveType.Join;
				data.Channel = target;
				break;
			case "PART":
				data.Type = ReceiveType.Part;
				data.Channel = target;
				break;
			case "ERROR":
				data.Type = ReceiveType.Error;
				break;
			default:
				data.Type = ReceiveType.Unknown;
				break;
			}
			return data;
		}

		private static bool IsChannel(string name)
		{
			return !string.IsNullOrEmpty(name) && "#&+!".IndexOf(name[0]) >= 0;
		}

		private void Flush(bool all)
		{
			while (this.IsConnected && this.sendQueue.Count > 0 && (all || this.clock.ElapsedMilliseconds >= this.nextSendTime))
			{
				this.Send(this.sendQueue.Dequeue());
				this.nextSendTime = this.clock.ElapsedMilliseconds + this.SendDelay;
			}
		}

		private void Send(string line)
		{
			if (!this.IsConnected)
				return;

			byte[] bytes = this.Encoding.GetBytes(line + "\r\n");
			try
			{
				this.stream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException)
			{
				this.LoseConnection();
			}
		}

		private void LoseConnection()
		{
			this.Close();
			this.Raise(this.OnConnectionError);
			this.Raise(this.OnDisconnected);
		}

		private void Close()
		{
			this.IsConnected = false;
			if (this.tcpClient != null)
				this.tcpClient.Close();
			this.tcpClient = null;
			this.stream = null;
			this.received.Clear();
			this.sendQueue.Clear();
		}

		private void Raise(EventHandler handler)
		{
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
