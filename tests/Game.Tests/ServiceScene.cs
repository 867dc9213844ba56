using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Small scenes for the service tests: the "Managers" object with a child per manager, the UI
/// folders MenuManager reads, and serialized values set as the scene file would set them.
/// </summary>
internal static class ServiceScene
{
	/// <summary>
	/// Adds the manager on a child of "Managers" named after its class.
	/// </summary>
	public static T AddManager<T>() where T : Component
	{
		GameObject root = GameObject.Find("Managers") ?? new GameObject("Managers");
		return StartScene.Child(root, typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// The "UI" root with its empty folders and the popup background, and MenuManager on
	/// "Managers"; the test adds its popups and messages, then calls MenuManager.Initialize.
	/// </summary>
	public static MenuManager Ui()
	{
		GameObject ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		StartScene.Child(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image").AddComponent<UITexture>();
		foreach (string folder in new[] { "Popups", "Messages", "Transitions", "DebugPopups", "DebugMessages" })
		{
			StartScene.Child(ui, folder);
		}
		return AddManager<MenuManager>();
	}

	/// <summary>
	/// A message under "UI/Messages" laid out as the game's message prefabs are.
	/// </summary>
	public static T Message<T>() where T : Message
	{
		GameObject message = StartScene.Child(GameObject.Find("UI"), "Messages/" + typeof(T).Name);
		StartScene.Child(message, "Anchor_Top/PopupPanel/TitleBar/Title/Title").AddComponent<UILabel>();
		StartScene.Child(message, "Anchor_Top/PopupPanel/Content/MessageArea/Message").AddComponent<UILabel>();
		return message.AddComponent<T>();
	}

	/// <summary>
	/// Reads a private field.
	/// </summary>
	public static T Get<T>(object target, string field)
	{
		return (T)Field(target, field).GetValue(target);
	}

	/// <summary>
	/// The save table as it comes back from the save file: written to JSON and read again.
	/// </summary>
	public static Hashtable Reload(Hashtable data)
	{
		return Prime31.Json.decode(Prime31.JsonExtensions.toJson(data)).ToHashtable();
	}

	private static FieldInfo Field(object target, string field)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null)
			{
				return info;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
