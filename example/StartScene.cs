using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does Unity's part of loading the game's scene: creates the objects that the start-up path looks
/// up by name and gives them the game's own components, with the values the scene would set.
/// </summary>
public static class StartScene
{
	/// <summary>
	/// The managers under "Managers", each on a child named after its class.
	/// </summary>
	private static readonly Type[] managers =
	{
		typeof(GameManager), typeof(LocalizationManager), typeof(MenuManager), typeof(ConnectionManager),
		typeof(ParseManager), typeof(AchievementsManager), typeof(AdvertisementManager), typeof(AnalyticsManager),
		typeof(AstarManager), typeof(AudioManager), typeof(ChatManager), typeof(DailyRewardManager),
		typeof(DataManager), typeof(DebugManager), typeof(EventManager), typeof(FacebookManager),
		typeof(InAppPurchaseManager), typeof(LeaderboardManager), typeof(LevelManager),
		typeof(NativeSocialManager), typeof(NotificationManager), typeof(QuestManager), typeof(ResourceManager),
		typeof(StartOfGameMessageManager), typeof(StarterPackManager), typeof(StockManager), typeof(StoreManager),
		typeof(SubscriptionManager), typeof(ThemeEventManager), typeof(TutorialArrowManager),
		typeof(TutorialManager), typeof(VoucherManager), typeof(WebManager), typeof(WorldManager)
	};

	/// <summary>
	/// Builds the scene; the game starts on the next frame, when GameManager.Start runs.
	/// </summary>
	public static void Build()
	{
		GameObject managerRoot = new GameObject("Managers");
		foreach (Type manager in managers)
		{
			Child(managerRoot, manager.Name).AddComponent(manager);
		}
		Child(managerRoot, "SteamManager").AddComponent<SteamManager>();

		GameObject ui = new GameObject("UI");
		ui.AddComponent<UIRoot>();
		Child(ui, "Menus/PopupBackgroundImage/Anchor_Center/Image").AddComponent<UITexture>();
		Child(ui, "Popups/Camera").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
		Child(ui, "Messages");

		GameObject transition = Child(ui, "Transitions/StartGameTransition");
		StartGameTransition startGameTransition = transition.AddComponent<StartGameTransition>();
		Child(transition, "Anchor_Center/Logo/Panel/Background").AddComponent<UITexture>();
		Child(transition, "Anchor_Center/Splash/Background").AddComponent<UITexture>();
		Child(transition, "Anchor_Center/Splash/ConnectButton");
		Set(startGameTransition, "loadingBarButtonPrefab", LoadingBarButton());

		GameObject gameCamera = new GameObject("GameCamera");
		gameCamera.AddComponent<Camera>();
	}

	/// <summary>
	/// The splash's loading-bar button, as its prefab is laid out: a slider with a fill and a
	/// localized label.
	/// </summary>
	private static GameObject LoadingBarButton()
	{
		GameObject button = new GameObject("LoadingBarButton");
		button.AddComponent<LoadingBarButton>();
		Child(button, "Bar").AddComponent<UISlider>();
		Child(button, "Bar/Foreground").AddComponent<UISprite>();
		GameObject play = Child(button, "Bar/Play");
		play.AddComponent<UILabel>();
		LocalizedObject label = play.AddComponent<LocalizedObject>();
		label.FolderPath = "Menus";
		label.FileName = "StartGameTransition";
		button.SetActive(false);
		return button;
	}

	/// <summary>
	/// Gets the object at the path below the parent, creating each missing part.
	/// </summary>
	private static GameObject Child(GameObject parent, string path)
	{
		Transform current = parent.transform;
		foreach (string name in path.Split('/'))
		{
			Transform next = current.Find(name);
			if (next == null)
			{
				next = new GameObject(name).transform;
				next.SetParent(current, false);
			}
			current = next;
		}
		return current.gameObject;
	}

	/// <summary>
	/// Sets a serialized field, as the scene file would.
	/// </summary>
	private static void Set(object target, string field, object value)
	{
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null)
			{
				info.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
