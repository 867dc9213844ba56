using System;
using UnityEngine;

[Serializable]
public class EventNotification : SavableHashtable
{
	[SerializeField] private int id;
	[SerializeField] private string notificationID;
	[SerializeField] private string title;
	[SerializeField] private string message;
	[SerializeField] private bool yearRepeat;
	[SerializeField] private int year;
	[SerializeField] private int month;
	[SerializeField] private int day;
	[SerializeField] private bool sent;

	public EventNotification()
	{
		// Silence is golden
	}
	public EventNotification(int id, string title, DateTime date, bool yearRepeat)
	{
		this.title = title;
		// Date is assigned first, since its setter sets the id from the date's hash; the id
		// argument then replaces it.
		this.Date = date;
		this.id = id;
		this.yearRepeat = yearRepeat;
	}

	public int ID
	{
		get { return id; }
	}
	public string NotificationID
	{
		get { return notificationID; }
		set { notificationID = value; }
	}
	public string Title
	{
		get { return title; }
		set { title = value; }
	}
	public string Message
	{
		get { return message; }
		set { message = value; }
	}
	public DateTime Date
	{
		// Throws if the stored parts do not form a valid date, including the all-zero state left
		// by the parameterless constructor.
		get { return new DateTime(year, month, day); }
		set
		{
			year = value.Year;
			month = value.Month;
			day = value.Day;

			// The ID is derived from the date; the constructor then sets the id it is given.
			id = value.GetHashCode();
		}
	}
	public bool RepeatEachYear
	{
		get { return yearRepeat; }
		set { yearRepeat = value; }
	}
	public int Year
	{
		get { return year; }
	}
	public int Month
	{
		get { return month; }
	}
	public int Day
	{
		get { return day; }
	}
	public bool Sent
	{
		get { return sent; }
		set { sent = value; }
	}
	public string LocalizedTitle
	{
		// Falls back to the stored title when the localization lookup has no entry for this
		// notification ID.
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/NotificationManager/Event", notificationID, "TITLE", title); }
	}
	public string LocalizedMessage
	{
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/NotificationManager/Event", notificationID, "MESSAGE", message); }
	}
}
