using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The small scene the economy tests run in: every manager on its own child of "Managers" (saving
/// reaches all of them), the player's data, and the UI folders the economy code looks up, with the
/// feedback and progress messages.
/// </summary>
internal static class EconomyScene
{
	/// <summary>
	/// Builds the scene. configure sets the managers' serialized fields before they wake, as the
	/// scene file would.
	/// </summary>
	public static void Build(Action<GameObject> configure = null)
	{
		GameObject root = new GameObject("Managers");
		root.SetActive(false);
		foreach (Type manager in StartScene.Managers)
		{
			StartScene.Child(root, manager.Name).AddComponent(manager);
		}
		// GameManager.Start would run the whole boot; its Initialize (the game systems) is called below.
		root.transform.Find("GameManager").GetComponent<GameManager>().enabled = false;
		if (configure != null)
		{
			configure(root);
		}

		GameObject ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		StartScene.Child(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image").AddComponent<UITexture>();
		StartScene.Child(ui, "Popups/Camera").AddComponent<Camera>();
		Message(StartScene.Child(ui, "Messages/FeedbackMessage"), true).AddComponent<FeedbackMessage>();
		Message(StartScene.Child(ui, "Messages/ProgressMessage"), false).AddComponent<ProgressMessage>();
		StartScene.Child(ui, "BaseObjects/BaseObjects").AddComponent<BaseObjects>();
		StartScene.Child(ui, "Transitions");
		StartScene.Child(ui, "DebugPopups");
		StartScene.Child(ui, "DebugMessages");

		// The player's house, without rooms: the house data is built from its rooms.
		StartScene.Child(new GameObject("AllInteriors"), "Playerhouse_Terrain/offset/rooms");

		root.SetActive(true);
		Manager<GameManager>.Instance.Initialize();
		foreach (string name in new[] { "MenuManager", "ConnectionManager", "EventManager", "DataManager", "VoucherManager" })
		{
			root.transform.Find(name).SendMessage("Initialize");
		}
		// The world (terrain, plants, structures) is not in the source, so the game can't be saved
		// here; the scene is in the intro tutorial's state, in which HandleData.SaveGame saves
		// nothing. Tests read a manager's save data through its own GetData instead.
		Manager<TutorialManager>.Instance.IntroTutorial = true;
		// Every answer of the server-time request, or its failure, leaves the connection Connected.
		Manager<ConnectionManager>.Instance.ConnectionType = ConnectionManager.ConnectionTypes.Connected;
		try
		{
			Manager<DataManager>.Instance.PlayerData.Initialize();
		}
		catch (NullReferenceException)
		{
			// The outfit needs the player's character prefab, which is not in the source; the
			// currency and house are made before it.
		}
	}

	/// <summary>
	/// A message's panel: title, text and (for feedback) the continue button.
	/// </summary>
	private static GameObject Message(GameObject message, bool button)
	{
		foreach (string path in button ? new[] { "TitleBar/Title/Title", "Content/MessageArea/Message", "Content/ContinueButton/Title" } : new[] { "TitleBar/Title/Title", "Content/MessageArea/Message" })
		{
			GameObject label = StartScene.Child(message, "Anchor_Top/PopupPanel/" + path);
			label.AddComponent<UILabel>();
			label.AddComponent<LocalizedObject>();
		}
		return message;
	}

	/// <summary>
	/// The localization file the shown message was set to, or null when no message shows.
	/// </summary>
	public static string ShownMessage
	{
		get
		{
			Message message = Manager<MenuManager>.Instance.Messages.Current;
			return message == null ? null : message.transform.Find("Anchor_Top/PopupPanel/Content/MessageArea/Message").GetComponent<LocalizedObject>().FileName;
		}
	}

	/// <summary>
	/// Runs frames of the given length until the seconds have passed (long waits in few frames).
	/// </summary>
	public static void RunSeconds(float seconds, float frameTime)
	{
		float previous = Host.FrameTime;
		Host.FrameTime = frameTime;
		try
		{
			Host.RunSeconds(seconds);
		}
		finally
		{
			Host.FrameTime = previous;
		}
	}
}
