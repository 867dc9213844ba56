using System;
using UnityEngine;

/// <summary>
/// The start scene with its in-game menu and popups, set up as far as GameManager.InitializeData
/// and InitializeGame take it: the systems, every manager's Initialize, the item collections and
/// the player's data. The parts the HUD jobs read that the start does not build (messages, player,
/// preview, button colours) are added here with the plainest data.
/// </summary>
internal static class HudScene
{
	/// <summary>
	/// Builds the scene; configure runs on the "Managers" and "UI" roots before the managers are
	/// initialized, as the scene file would set their fields.
	/// </summary>
	public static void Build(Action<GameObject, GameObject> configure = null)
	{
		StartScene.Build();
		GameObject managers = GameObject.Find("Managers");
		GameObject ui = GameObject.Find("UI");
		// GameManager.Start would run the whole boot; its steps are called below instead.
		Manager<GameManager>.Instance.enabled = false;
		foreach (Button.Types type in Enum.GetValues(typeof(Button.Types)))
		{
			if (Manager<MenuManager>.Instance.ButtonColors.Find(c => c.Type == type) == null)
			{
				Manager<MenuManager>.Instance.ButtonColors.Add(new ButtonColor { Type = type, Color = Color.white, PressedColor = Color.black });
			}
		}
		// The currency counters of the HUD show every gain.
		StartScene.Add<BaseObjects>(ui, "BaseObjects/BaseObjects");
		Message(ui, "FeedbackMessage", true).AddComponent<FeedbackMessage>();
		Message(ui, "ProgressMessage", false).AddComponent<ProgressMessage>();
		StartScene.Child(new GameObject("AllInteriors"), "Playerhouse_Terrain/offset/rooms");
		foreach (string tab in new[] { "OutfitTab", "CatalogueTab" })
		{
			// The store tabs' gift button shows its price in gems or pearls.
			GameObject gift = ui.transform.Find("Popups/InventoryPopup/Anchor_Top/PopupPanel/Content/TabPanel/" + tab + "/Content/Anchor_TopRight/GiftButton").gameObject;
			StartScene.Add<UILabel>(gift, "GemPrice/GemsLabel");
			StartScene.Add<UILabel>(gift, "PearlPrice/PearlsLabel");
		}
		if (configure != null)
		{
			configure(managers, ui);
		}

		GameManager game = Manager<GameManager>.Instance;
		game.Initialize();
		game.ItemSystem.Initialize(new ItemResources("Items", false, true, false));
		foreach (Transform manager in managers.transform)
		{
			if (manager.name != "GameManager")
			{
				manager.SendMessage("Initialize");
			}
		}

		// The player comes from the PlayerUnibody prefab and the preview from PlayerPreview,
		// neither of which is in the source: plain stand-ins without their character models.
		GameObject player = new GameObject("Player");
		player.SetActive(false);
		StartScene.Set(game, "player", player.AddComponent<Player>());
		PlayerData data = Manager<DataManager>.Instance.PlayerData;
		StartScene.Set(data, "currency", new PlayerCurrency());
		StartScene.Set(data, "house", new PlayerHouse());
		StartScene.Set(data, "outfit", new PlayerOutfit(Rig(player).transform));
		PlayerOutfitPreview preview = Rig(new GameObject("PlayerPreview")).AddComponent<PlayerOutfitPreview>();
		preview.InitializeBase();
		StartScene.Set(data, "playerPreview", preview);
		// The world (terrain, plants, structures) is not in the source, so nothing is saved: in
		// the intro tutorial's state HandleData.SaveGame saves nothing.
		Manager<TutorialManager>.Instance.IntroTutorial = true;
	}

	/// <summary>
	/// The character's rig as PlayerOutfit reads it: the outfit slots and both genders' head and
	/// body, without meshes.
	/// </summary>
	private static GameObject Rig(GameObject character)
	{
		const string head = "PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/";
		foreach (string slot in new[] { head + "HAT", head + "GLASSES", "PlayerRIGPelvis/PlayerRIGLLegUpper/PlayerRIGLLegLower/LEFT_FOOT", "PlayerRIGPelvis/PlayerRIGRLegUpper/PlayerRIGRLegLower/RIGHT_FOOT" })
		{
			StartScene.Add<MeshFilter>(character, slot);
		}
		StartScene.Child(character, head + "_HEAD_M");
		StartScene.Child(character, head + "_HEAD_F");
		foreach (string body in new[] { "_BODY_M", "_BODY_F", "_BODYSKIRT" })
		{
			StartScene.Add<SkinnedMeshRenderer>(character, body).sharedMaterial = Resources.Load("Materials/Characters/" + body) as Material;
		}
		return character;
	}

	/// <summary>
	/// A message under "UI/Messages": title, text and (for feedback) the continue button.
	/// </summary>
	private static GameObject Message(GameObject ui, string name, bool button)
	{
		GameObject message = StartScene.Child(ui, "Messages/" + name);
		foreach (string path in button ? new[] { "TitleBar/Title/Title", "Content/MessageArea/Message", "Content/ContinueButton/Title" } : new[] { "TitleBar/Title/Title", "Content/MessageArea/Message" })
		{
			StartScene.Add<UILabel>(message, "Anchor_Top/PopupPanel/" + path).gameObject.AddComponent<LocalizedObject>();
		}
		return message;
	}

	/// <summary>
	/// A popup with a title and a reward grid, as the reward popups are laid out; it is added as a
	/// RewardPopup of type T with its badge prefab.
	/// </summary>
	public static T RewardPopup<T>(GameObject ui, string name, Action<GameObject> layout = null) where T : RewardPopup
	{
		GameObject popup = StartScene.Child(ui, "Popups/" + name);
		StartScene.Add<UILabel>(popup, "Anchor_Top/PopupPanel/TitleBar/Title/Title").gameObject.AddComponent<LocalizedObject>();
		StartScene.Add<UIPanel>(popup, "Anchor_Top/PopupPanel/Content/InformationPanel/RewardPanel");
		StartScene.Add<UIGrid>(popup, "Anchor_Top/PopupPanel/Content/InformationPanel/RewardPanel/RewardGrid");
		if (layout != null)
		{
			layout(popup);
		}
		T component = popup.AddComponent<T>();
		StartScene.Set(component, "rewardBadgePrefab", RewardBadge());
		return component;
	}

	/// <summary>
	/// A reward badge: an item card, an XP amount and the single and double currency amounts.
	/// </summary>
	private static GameObject RewardBadge()
	{
		GameObject badge = Prefab("RewardBadge");
		GameObject content = StartScene.Child(badge, "Content");
		StartScene.Child(content, "Surprise");
		foreach (string label in new[] { "Item/Title", "Item/Subtitle", "Item/Back/Description", "Item/Front/Amount", "XP/Amount" })
		{
			StartScene.Add<UILabel>(content, label);
		}
		StartScene.Add<LocalizedObject>(content, "Item/Subtitle");
		StartScene.Add<MeshRenderer>(content, "Item/Front/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		StartScene.Child(content, "Item/Front/ViewButton");
		foreach (string currency in new[] { "Currency/", "DoubleCurrency/" })
		{
			foreach (string type in new[] { "Gems", "Pearls", "SpeedUps" })
			{
				StartScene.Add<UILabel>(content, currency + type + "/Amount");
			}
		}
		StartScene.Child(content, "DoubleCurrency/DoubleButton");
		StartScene.Child(content, "DoubleCurrency/RedeemedButton");
		return badge.AddComponent<RewardBadge>().gameObject;
	}

	/// <summary>
	/// A new prefab, kept under an inactive object so that only its copies run.
	/// </summary>
	public static GameObject Prefab(string name)
	{
		GameObject prefabs = new GameObject("TestPrefabs");
		prefabs.SetActive(false);
		return StartScene.Child(prefabs, name);
	}

	public static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	public static InventoryPopup InventoryPopup
	{
		get { return (InventoryPopup)Menus.Get<Popup>("InventoryPopup"); }
	}

	/// <summary>
	/// An item badge as the collection popups' prefabs lay it out.
	/// </summary>
	public static GameObject ItemBadge(string name)
	{
		GameObject badge = Prefab(name);
		StartScene.Add<MeshRenderer>(badge, "ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		StartScene.Add<UILabel>(badge, "Stacks");
		StartScene.Child(badge, "Inactive");
		StartScene.Child(badge, "Selected");
		return badge.AddComponent<ItemBadge>().gameObject;
	}
}
