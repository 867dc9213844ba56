using System;

/// <summary>
/// One line said in a chat room, by the player or by another user.
/// </summary>
public class ChatMessage
{
	private string realname;
	private string message;
	private bool isPlayer;

	/// <summary>
	/// Initializes a new instance of the <see cref="ChatMessage"/> class.
	/// </summary>
	/// <param name="nickname">
	///		The sender's IRC nickname, "Name_With_Spaces|CODE" as ChatManager formats it.
	/// </param>
	/// <param name="message">
	///		The text.
	/// </param>
	/// <param name="isPlayer">
	///		True when the player sent it.
	/// </param>
	public ChatMessage(string nickname, string message, bool isPlayer)
	{
		this.realname = ToRealname(nickname);
		this.message = message;
		this.isPlayer = isPlayer;
	}

	/// <summary>
	/// The sender's name as the player typed it, without the unique code.
	/// </summary>
	public string Realname { get { return this.realname; } }

	/// <summary>
	/// The text of the message.
	/// </summary>
	public string Message { get { return this.message; } }

	/// <summary>
	/// True when the player sent the message.
	/// </summary>
	public bool IsPlayer { get { return this.isPlayer; } }

	/// <summary>
	/// Undoes ChatManager's nickname format: "Big_Cat|Ab3Xy" gives "Big Cat".
	/// </summary>
	private static string ToRealname(string nickname)
	{
		if (string.IsNullOrEmpty(nickname))
			return string.Empty;

		int separator = nickname.IndexOf('|');
		return (separator >= 0 ? nickname.Substring(0, separator) : nickname).Replace('_', ' ');
	}
}
