/*
 * In-game story message tagged by type; its localized text is found under the story section by
 * enum name and then filled with Parameters through string.Format.
 */
using System;

public class StoryNotification : SavableHashtable
{
	public enum NotificationType
	{
		Level,
		VIP,
		Upgrade,
		Unlock,
		Quest,
		Planting,
		Harvesting,
		CaughtFish,
		CaughtBug,
		StockMarket
	}

	private NotificationType type;
	private string message;
	private object[] parameters;

	public StoryNotification(NotificationType type, string message)
	{
		this.type = type;
		this.message = message;
	}

	public NotificationType Type
	{
		get { return type; }
		set { type = value; }
	}
	public string Message
	{
		get { return message; }
		set { message = value; }
	}

	public object[] Parameters
	{
		get { return parameters; }
		set { parameters = value; }
	}

	public string ID
	{
		get { return Enum.GetName(typeof(NotificationType), type); }
	}
	public string LocalizedMessage
	{
		// Null parameters become an empty array; text with a placeholder such as "{0}" then makes
		// string.Format throw. With parameters {3}, "{0} fish" gives "3 fish".
		get { return string.Format(Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/NotificationManager/Story", ID, "MESSAGE", message), parameters ?? new object[0]); }
	}
}
