using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Keeps the game's notifications: local notifications scheduled for a fire time (upgrades, bank,
/// quests, level reminders), the calendar's event notifications, the story of the session
/// (harvests, catches, levels) and the push notifications sent to Facebook friends through the
/// game's server. On iOS the player is first asked to accept notifications; the notification that
/// led to the question is cached until the answer. Scheduled notifications and the answer are
/// saved; past ones are dropped on load.
/// </summary>
public class NotificationManager : Manager<NotificationManager>
{
	/// <summary>
	/// The kind of push notification sent to friends; the server receives its name.
	/// </summary>
	public enum PushNotificationType
	{
		Gift,
		AskSpeedup,
		SendSpeedup
	}

	#region Fields

	[SerializeField]
	private List<EventNotification> eventNotifications = new List<EventNotification>();

	private List<ScheduledNotification> scheduledNotifications = new List<ScheduledNotification>();
	private List<StoryNotification> storyNotifications = new List<StoryNotification>();
	private ScheduledNotification cachedNotification;
	private bool cachedAllowMultiple;
	private bool permissionAsked;
	private bool permissionGranted;
	private ArrayList scheduledList = new ArrayList();

	#endregion

	#region Properties

	/// <summary>
	/// Only iOS asks the player before notifications may be scheduled.
	/// </summary>
	private bool NeedsPermission
	{
		get { return BuildProfile.Instance.Platform == BuildProfile.BuildPlatform.iOS && !permissionGranted; }
	}

	#endregion

	#region Scheduled

	/// <summary>
	/// Schedules a local notification that fires the given seconds from now. Nothing is scheduled
	/// while the player has game notifications switched off. On iOS, before the player answered,
	/// the notification is cached and NotificationAcceptPopup asks.
	/// </summary>
	/// <param name="allowMultiple">
	///		True to keep earlier notifications of the type (one per upgrade, deposit or quest);
	///		false to keep only this one, so a reminder moves to the new time.
	/// </param>
	public void AddScheduleNotification(ScheduledNotification.NotificationType type, int seconds, bool allowMultiple = false)
	{
		if (!Manager<DataManager>.Instance.Options.NotifyEvents || seconds <= 0)
			return;

		ScheduledNotification notification = new ScheduledNotification(type, string.Empty, TimeData.LocalTime.AddSeconds(seconds));

		if (NeedsPermission)
		{
			// A player who declined is not asked again; only the first question caches.
			if (!permissionAsked && cachedNotification == null)
			{
				cachedNotification = notification;
				cachedAllowMultiple = allowMultiple;
				Manager<MenuManager>.Instance.Set<Popup>("NotificationAcceptPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide, MenuManager.EnableTypes.Enable, false);
			}
			return;
		}

		Schedule(notification, allowMultiple);
	}

	private void Schedule(ScheduledNotification notification, bool allowMultiple)
	{
		if (!allowMultiple)
			scheduledNotifications.RemoveAll(n => n.Type == notification.Type);

		scheduledNotifications.Add(notification);
		Debug.Log(string.Format("[NotificationManager] Scheduled {0} at {1}", notification.ID, notification.FireDate));
	}

	/// <summary>
	/// Removes every scheduled notification of the type, e.g. when an upgrade was sped up.
	/// </summary>
	public void CancelScheduledNotification(ScheduledNotification.NotificationType type)
	{
		scheduledNotifications.RemoveAll(n => n.Type == type);
	}

	/// <summary>
	/// Handles the player's answer to NotificationAcceptPopup. Accepting schedules the cached
	/// notification and registers for push; declining drops it. Either way the question is not
	/// asked again.
	/// </summary>
	/// <param name="declined">
	///		True when the popup was closed without accepting.
	/// </param>
	public void HandleCachedNotification(bool declined = true)
	{
		permissionAsked = true;
		permissionGranted = !declined;

		if (permissionGranted)
		{
			if (cachedNotification != null)
				Schedule(cachedNotification, cachedAllowMultiple);

			RegisterPushNotifications();
		}

		cachedNotification = null;
		HandleData.SaveGame();
	}

	/// <summary>
	/// Schedules the calendar's event notifications that lie ahead and marks the past ones sent;
	/// yearly ones come back each year. Nothing is scheduled while feature notifications are off.
	/// </summary>
	private void HandleEventNotifications()
	{
		for (int i = 0; i < eventNotifications.Count; i++)
		{
			EventNotification eventNotification = eventNotifications[i];
			if (eventNotification.Month <= 0 || eventNotification.Day <= 0 || (!eventNotification.RepeatEachYear && eventNotification.Year <= 0))
				continue;

			// A yearly 29 February falls on the 28th in other years.
			int year = eventNotification.RepeatEachYear ? TimeData.LocalTime.Year : eventNotification.Year;
			DateTime date = new DateTime(year, eventNotification.Month, Mathf.Min(eventNotification.Day, DateTime.DaysInMonth(year, eventNotification.Month)));
			if (eventNotification.RepeatEachYear && date.Date < TimeData.LocalTime.Date)
			{
				year++;
				date = new DateTime(year, eventNotification.Month, Mathf.Min(eventNotification.Day, DateTime.DaysInMonth(year, eventNotification.Month)));
			}

			if (date.Date < TimeData.LocalTime.Date)
			{
				eventNotification.Sent = true;
			}
			else if ((!eventNotification.Sent || eventNotification.RepeatEachYear) && Manager<DataManager>.Instance.Options.NotifyFeatures && !NeedsPermission)
			{
				scheduledNotifications.RemoveAll(n => n.Type == ScheduledNotification.NotificationType.SpecialEvent && n.FireDate.Date == date.Date);
				scheduledNotifications.Add(new ScheduledNotification(ScheduledNotification.NotificationType.SpecialEvent, eventNotification.LocalizedMessage, date));
			}
		}
	}

	#endregion

	#region Story

	/// <summary>
	/// Records what the player did this session, e.g. a harvest with the plant's name; the latest
	/// story of each type replaces the one before.
	/// </summary>
	public void AddStoryNotification(StoryNotification.NotificationType type, params object[] parameters)
	{
		StoryNotification story = new StoryNotification(type, string.Empty);
		story.Parameters = parameters;

		storyNotifications.RemoveAll(s => s.Type == type);
		storyNotifications.Add(story);
	}

	#endregion

	#region Push

	/// <summary>
	/// Registers this device with the game's server for push notifications; the server only takes
	/// Android and iOS devices of a logged-in Facebook user. No push service hands out a device
	/// token here, so the device's id stands for it.
	/// </summary>
	public void RegisterPushNotifications()
	{
		if (NeedsPermission)
			return;

		StartCoroutine(Manager<ConnectionManager>.Instance.RegisterInstallationWithParse(SystemInfo.deviceUniqueIdentifier));
	}

	/// <summary>
	/// Sends a push notification to the given Facebook friends through the game's server.
	/// </summary>
	/// <param name="type">
	///		The name of a PushNotificationType; an empty or unknown name sends a Gift.
	/// </param>
	public void PublishNotification(List<FBUser> users, string message, string type)
	{
		if (users == null || users.IsEmpty() || !Manager<FacebookManager>.Instance.IsLoggedIn)
			return;

		List<string> targets = new List<string>();
		users.HandleAction(u => !string.IsNullOrEmpty(u.ProfileID), u => targets.Add(u.ProfileID));

		if (targets.IsFilled())
			StartCoroutine(Manager<ConnectionManager>.Instance.PublishNotification(HandleData.StringToEnum<PushNotificationType>(PushNotificationType.Gift, type), targets.ToArray(), message));
	}

	#endregion

	#region Data

	public override void NewGame()
	{
		base.NewGame();

		scheduledNotifications.Clear();
		storyNotifications.Clear();
		cachedNotification = null;
		permissionAsked = false;
		permissionGranted = false;
		eventNotifications.HandleAction(e => e.Sent = false);

		HandleEventNotifications();
	}

	protected override void SetData()
	{
		permissionAsked = HandleData.StringToBool(false, saveData.Get("PermissionAsked"));
		permissionGranted = HandleData.StringToBool(false, saveData.Get("PermissionGranted"));

		scheduledNotifications.Clear();
		foreach (object item in saveData.GetArrayList("Scheduled"))
		{
			Hashtable data = item.ToHashtable();
			DateTime fireDate;

			// Notifications that already fired are dropped.
			if (DateTime.TryParse(data.Get("FireDate"), out fireDate) && fireDate > TimeData.LocalTime)
			{
				ScheduledNotification.NotificationType type = (ScheduledNotification.NotificationType)HandleData.StringToInt(0, data.Get("Type"));
				scheduledNotifications.Add(new ScheduledNotification(type, data.Get("Message") ?? string.Empty, fireDate));
			}
		}

		ArrayList sentEvents = saveData.GetArrayList("SentEvents");
		eventNotifications.HandleAction(e => e.Sent = sentEvents.Contains(e.ID.ToString()));

		HandleEventNotifications();
	}

	public override void GetData(Hashtable data)
	{
		scheduledList.Clear();
		scheduledNotifications.RemoveAll(n => n.FireDate <= TimeData.LocalTime);
		scheduledNotifications.HandleAction(n => scheduledList.Add(new Hashtable(n.GetData())));

		ArrayList sentEvents = new ArrayList();
		eventNotifications.HandleAction(e => e.Sent, e => sentEvents.Add(e.ID.ToString()));

		saveData.SetIf("PermissionAsked", permissionAsked, permissionAsked);
		saveData.SetIf("PermissionGranted", permissionGranted, permissionGranted);
		saveData.SetIf("Scheduled", scheduledList, scheduledList.IsFilled());
		saveData.SetIf("SentEvents", sentEvents, sentEvents.IsFilled());

		base.GetData(data);
	}

	#endregion
}
