// Replaces yIRC's (SmartIrc4net's) message data, event argument classes, their handler delegates and the
// SendType, ReceiveType and ReplyCode enums.
using System;

namespace yIRC
{
	/// <summary>
	/// Kinds of message that <see cref="IrcClient.SendMessage"/> sends.
	/// </summary>
	public enum SendType
	{
		Message
	}

	/// <summary>
	/// Kinds of line received from the server.
	/// </summary>
	public enum ReceiveType
	{
		Unknown,
		Login,
		Info,
		List,
		Error,
		ErrorMessage,
		ChannelMessage,
		QueryMessage,
		Join,
		Part
	}

	/// <summary>
	/// Numeric server replies; any number received is carried, named or not.
	/// </summary>
	public enum ReplyCode
	{
		Null = 0,
		Welcome = 1,
		List = 322
	}

	/// <summary>
	/// One parsed server line: <c>[:From] COMMAND params [:Message]</c>.
	/// </summary>
	public class IrcMessageData
	{
		/// <summary>
		/// The prefix (nick!ident@host or server name), or null.
		/// </summary>
		public string From { get; internal set; }
		/// <summary>
		/// The nick of the prefix, or null.
		/// </summary>
		public string Nick { get; internal set; }
		/// <summary>
		/// The channel the line concerns, or null.
		/// </summary>
		public string Channel { get; internal set; }
		/// <summary>
		/// The trailing text after " :", or null.
		/// </summary>
		public string Message { get; internal set; }
		/// <summary>
		/// The whole line.
		/// </summary>
		public string RawMessage { get; internal set; }
		/// <summary>
		/// The kind of line.
		/// </summary>
		public ReceiveType Type { get; internal set; }
		/// <summary>
		/// The numeric reply, or <see cref="ReplyCode.Null"/>.
		/// </summary>
		public ReplyCode ReplyCode { get; internal set; }
	}

	/// <summary>
	/// One row of a LIST reply.
	/// </summary>
	public class ChannelInfo
	{
		/// <summary>
		/// The channel name.
		/// </summary>
		public string Channel { get; internal set; }
		/// <summary>
		/// Users in the channel.
		/// </summary>
		public int UserCount { get; internal set; }
		/// <summary>
		/// The channel topic.
		/// </summary>
		public string Topic { get; internal set; }
	}

	/// <summary>
	/// A received line.
	/// </summary>
	public class IrcEventArgs : EventArgs
	{
		/// <summary>
		/// The parsed line.
		/// </summary>
		public IrcMessageData Data { get; private set; }

		internal IrcEventArgs(IrcMessageData data)
		{
			this.Data = data;
		}
	}

	/// <summary>
	/// A JOIN of a channel.
	/// </summary>
	public class JoinEventArgs : IrcEventArgs
	{
		/// <summary>
		/// The channel joined.
		/// </summary>
		public string Channel { get; private set; }
		/// <summary>
		/// The nick that joined.
		/// </summary>
		public string Who { get; private set; }

		internal JoinEventArgs(IrcMessageData data, string channel, string who) : base(data)
		{
			this.Channel = channel;
			this.Who = who;
		}
	}

	/// <summary>
	/// A row of a LIST reply.
	/// </summary>
	public class ListEventArgs : IrcEventArgs
	{
		/// <summary>
		/// The channel's row.
		/// </summary>
		public ChannelInfo ListInfo { get; private set; }

		internal ListEventArgs(IrcMessageData data, ChannelInfo listInfo) : base(data)
		{
			this.ListInfo = listInfo;
		}
	}

	/// <summary>
	/// An ERROR line from the server.
	/// </summary>
	public class ErrorEventArgs : IrcEventArgs
	{
		/// <summary>
		/// The server's error text.
		/// </summary>
		public string ErrorMessage { get; private set; }

		internal ErrorEventArgs(IrcMessageData data, string errorMessage) : base(data)
		{
			this.ErrorMessage = errorMessage;
		}
	}

	public delegate void IrcEventHandler(object sender, IrcEventArgs e);
	public delegate void JoinEventHandler(object sender, JoinEventArgs e);
	public delegate void ListEventHandler(object sender, ListEventArgs e);
	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
