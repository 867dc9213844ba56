/*
 * Saveable notification scheduled for a fire time and tagged with a type. The enum member name
 * serves as ID and as the key for the localized message under the scheduled section. GetData
 * writes type, message and fire date into saveData before handing over to the base class.
 */
using System;
using System.Collections;

public class ScheduledNotification : SavableHashtable
{
	public enum NotificationType
	{
		UpgradeComplete,
		UnlockComplete,
		EvolveComplete,
		BankingComplete,
		SpecialEvent,
		Announcement,
		TutorialIncomplete,
		QuestIncomplete,
		Levelup
	}

	private NotificationType type;
	private string message;
	private DateTime fireDate;

	public ScheduledNotification(NotificationType type, string message, DateTime fireDate)
	{
		this.type = type;
		this.message = message;
		this.fireDate = fireDate;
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
	public DateTime FireDate
	{
		get { return fireDate; }
		set { fireDate = value; }
	}
	public string ID
	{
		// Levelup gives "Levelup".
		get { return Enum.GetName(typeof(NotificationType), type); }
	}
	public string LocalizedMessage
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/NotificationManager/Scheduled", ID, "MESSAGE", message); }
	}

	public override Hashtable GetData()
	{
		// Saved as its integer value, so reordering the enum changes what saved values mean.
		saveData.Set("Type", (int)type);
		saveData.Set("Message", message);
		// Written with DateTime.ToString, which follows the current culture's format.
		saveData.Set("FireDate", fireDate.ToString());

		return base.GetData();
	}
}
