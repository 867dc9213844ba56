using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the small scenes of the interface tests: "Managers" with one child per manager, the "UI"
/// folders MenuManager reads, NGUI objects by path, serialized fields, and data files written into
/// the Resources folder for one test only.
/// </summary>
public static class UiTestScene
{
	/// <summary>
	/// The managers the interface code reaches.
	/// </summary>
	public static readonly Type[] SavedManagers =
	{
		typeof(GameManager), typeof(DataManager), typeof(LevelManager), typeof(StoreManager), typeof(LeaderboardManager),
		typeof(NotificationManager), typeof(AnalyticsManager), typeof(StockManager), typeof(StarterPackManager),
		typeof(ThemeEventManager), typeof(StartOfGameMessageManager), typeof(SubscriptionManager), typeof(FacebookManager),
		typeof(InAppPurchaseManager), typeof(ChatManager), typeof(ParseManager), typeof(VoucherManager),
		typeof(EventManager), typeof(TutorialManager), typeof(QuestManager), typeof(DailyRewardManager),
		typeof(AchievementsManager), typeof(AudioManager), typeof(MenuManager), typeof(LocalizationManager)
	};

	private static readonly List<KeyValuePair<string, byte[]>> writtenFiles = new List<KeyValuePair<string, byte[]>>();

	/// <summary>
	/// "Managers" with a child named after each manager type (existing children are kept).
	/// </summary>
	public static GameObject Managers(params Type[] managers)
	{
		GameObject root = GameObject.Find("Managers") ?? new GameObject("Managers");
		foreach (Type manager in managers)
		{
			GameObject child = StartScene.Child(root, manager.Name);
			if (child.GetComponent(manager) == null)
			{
				child.AddComponent(manager);
			}
		}
		return root;
	}

	/// <summary>
	/// Every manager HandleData.SaveGame asks for, with the intro tutorial running: saving waits for
	/// its end, since the full game data (player, house, worlds) is not built by these scenes.
	/// </summary>
	public static void GameWithoutSaving(params Type[] extra)
	{
		Managers(SavedManagers);
		Managers(extra);
		Manager<TutorialManager>.Instance.IntroTutorial = true;
	}

	/// <summary>
	/// The "UI" root with the folders MenuManager.Initialize reads, and MenuManager initialized with
	/// button colours for every button type.
	/// </summary>
	public static GameObject UI(Action<GameObject> fill = null, bool initialize = true)
	{
		GameObject ui = GameObject.Find("UI") ?? new GameObject("UI");
		if (ui.GetComponent<UIRoot>() == null)
		{
			ui.AddComponent<UIRoot>();
		}
		StartScene.Child(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image").AddComponent<UITexture>();
		foreach (string folder in new[] { "Popups", "Messages", "Transitions", "DebugPopups", "DebugMessages" })
		{
			StartScene.Child(ui, folder);
		}
		StartScene.Child(ui, "BaseObjects/BaseObjects").AddComponent<BaseObjects>();
		if (fill != null)
		{
			fill(ui);
		}
		Managers(typeof(MenuManager));
		foreach (Button.Types type in Enum.GetValues(typeof(Button.Types)))
		{
			Manager<MenuManager>.Instance.ButtonColors.Add(new ButtonColor { Type = type, Color = Color.white, PressedColor = Color.black });
		}
		if (initialize)
		{
			Manager<MenuManager>.Instance.Initialize();
		}
		return ui;
	}

	/// <summary>
	/// An NGUI button as the prefabs lay it out: Button with background, shadow and label, and a
	/// "Title" child with a label and a LocalizedObject.
	/// </summary>
	public static Button Button(GameObject parent, string path)
	{
		GameObject go = StartScene.Child(parent, path);
		bool active = go.activeSelf;
		go.SetActive(false);
		Button button = go.AddComponent<Button>();
		StartScene.Set(button, "background", StartScene.Child(go, "Background").AddComponent<UISprite>());
		StartScene.Set(button, "backgroundShadow", StartScene.Child(go, "Shadow").AddComponent<UISprite>());
		GameObject title = StartScene.Child(go, "Title");
		StartScene.Set(button, "label", title.AddComponent<UILabel>());
		title.AddComponent<LocalizedObject>();
		go.SetActive(active);
		return button;
	}

	/// <summary>
	/// Writes a data file below the Resources folder for the running test; RemoveFiles puts back
	/// what was there.
	/// </summary>
	public static void WriteResource(string relativePath, string content)
	{
		string file = Path.Combine(Resources.RootPath, relativePath);
		writtenFiles.Add(new KeyValuePair<string, byte[]>(file, File.Exists(file) ? File.ReadAllBytes(file) : null));
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, content);
	}

	public static void RemoveFiles()
	{
		foreach (KeyValuePair<string, byte[]> written in writtenFiles)
		{
			if (written.Value != null)
			{
				File.WriteAllBytes(written.Key, written.Value);
			}
			else
			{
				File.Delete(written.Key);
			}
		}
		writtenFiles.Clear();
	}

	/// <summary>
	/// A date relative to today, as the game reads dates.
	/// </summary>
	public static void SetDate(Date date, int days)
	{
		DateTime day = TimeData.LocalTime.AddDays(days);
		date.SetDate((Date.Months)(day.Month - 1), day.Day, day.Year);
	}
}
