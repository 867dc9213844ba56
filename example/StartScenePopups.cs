using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class StartScene
{
	/// <summary>
	/// The popups the game opens after loading and at the end of the intro: the level-up, daily
	/// reward, Facebook gift and invite, start-of-game message, weekly reward and voucher popups,
	/// with the text colours and currency names their labels read.
	/// </summary>
	private static void Popups(GameObject ui)
	{
		TextColors(Manager<MenuManager>.Instance);
		Manager<LocalizationManager>.Instance.AddLocalizationFile(new List<string> { "UI", "Elements" }, "CurrencyElements");

		GameObject rewardBadge = Prefab("RewardBadge");
		RewardBadge(rewardBadge);
		rewardBadge.AddComponent<RewardBadge>();

		GameObject levelUp = RewardPopup<LevelUpPopup>(ui, rewardBadge, "Content/InformationPanel/RewardPanel");
		Child(levelUp, "Content/Preview");
		Add<UILabel>(levelUp, "Content/XPBar/FillBar/LevelText").gameObject.AddComponent<LocalizedObject>();
		DailyRewardPopup(Add<DailyRewardPopup>(ui, "Popups/DailyRewardPopup"));
		FacebookGiftPopup(Add<FacebookSendGiftsPopup>(ui, "Popups/FacebookSendGiftsPopup"));
		FacebookGiftPopup(Add<FacebookInviteFriendsPopup>(ui, "Popups/FacebookInviteFriendsPopup"));
		StartOfGameMessagePopup(RewardPopup<StartOfGameMessagePopup>(ui, rewardBadge, "Content/Objects/RewardPanel"));
		RewardPopup<SubscriptionWeeklyRewardPopup>(ui, rewardBadge, "Content/InformationPanel/RewardPanel");
		RewardPopup<VoucherRedeemedPopup>(ui, rewardBadge, "Content/InformationPanel/RewardPanel");
	}

	/// <summary>
	/// The colour of each type of text, read by the labels that change type or state.
	/// </summary>
	private static void TextColors(MenuManager menus)
	{
		foreach (Label.Types type in Enum.GetValues(typeof(Label.Types)))
		{
			menus.TextColors.Add(new TextColor { Type = type, Color = type == Label.Types.InactiveText ? new Color(0.5f, 0.5f, 0.5f) : Color.white });
		}
	}

	/// <summary>
	/// A popup that lists rewards: its panel with the title and a reward grid in a clipped panel,
	/// filled with copies of the reward badge. Returns the popup's panel.
	/// </summary>
	private static GameObject RewardPopup<T>(GameObject ui, GameObject rewardBadge, string rewardPanel) where T : RewardPopup
	{
		T popup = Add<T>(ui, "Popups/" + typeof(T).Name);
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		Add<UIPanel>(panel, rewardPanel);
		Add<UIGrid>(panel, rewardPanel + "/RewardGrid");
		Set(popup, "rewardBadgePrefab", rewardBadge);
		return panel;
	}

	/// <summary>
	/// A reward badge's content: the surprise, an item card with its front and back, an XP amount
	/// and the single and double currency amounts.
	/// </summary>
	private static GameObject RewardBadge(GameObject badge)
	{
		GameObject content = Child(badge, "Content");
		Child(content, "Surprise");
		foreach (string label in new[] { "Item/Title", "Item/Back/Description", "Item/Front/Amount", "XP/Amount" })
		{
			Add<UILabel>(content, label);
		}
		Add<UILabel>(content, "Item/Subtitle").gameObject.AddComponent<LocalizedObject>();
		Add<MeshRenderer>(content, "Item/Front/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Child(content, "Item/Front/ViewButton");
		foreach (string currency in new[] { "Currency/", "DoubleCurrency/" })
		{
			foreach (string type in new[] { "Gems", "Pearls", "SpeedUps" })
			{
				Add<UILabel>(content, currency + type + "/Amount");
			}
		}
		Child(content, "DoubleCurrency/DoubleButton");
		Child(content, "DoubleCurrency/RedeemedButton");
		return content;
	}

	/// <summary>
	/// The daily reward popup: a grid of one badge per visible day, and the icon of today's
	/// reward.
	/// </summary>
	private static void DailyRewardPopup(DailyRewardPopup popup)
	{
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Child(panel, "TitleBar/Title/Title");
		Child(panel, "Content/InformationPanel/RewardPanel/RewardGrid");
		Child(panel, "Content/DailyRewardIconHolder");

		GameObject badge = Prefab("DailyRewardBadge");
		GameObject content = RewardBadge(badge);
		foreach (string part in new[] { "Today", "Selected", "SurpriseIcon", "BigReward", "Themepack" })
		{
			Child(content, part);
		}
		foreach (string label in new[] { "History/Day", "DayBanner/Day", "Theme" })
		{
			Add<UILabel>(content, label).gameObject.AddComponent<LocalizedObject>();
		}
		Set(popup, "dailyRewardBadgePrefab", badge.AddComponent<DailyRewardBadge>().gameObject);

		GameObject icon = Prefab("DailyRewardIcon");
		foreach (string part in new[] { "Content/Currency/Gems", "Content/Currency/Pearls", "Content/Currency/SpeedUps", "Content/XP", "Content/Themepack" })
		{
			Child(icon, part);
		}
		Add<MeshRenderer>(icon, "Content/Item/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(icon, "BannerPanel/Today/Reward").gameObject.AddComponent<LocalizedObject>();
		Set(popup, "dailyRewardIconPrefab", icon.AddComponent<DailyRewardIcon>().gameObject);
	}

	/// <summary>
	/// A Facebook gift popup (send gifts or invite friends): the gift shown, one content per gift
	/// type, the login prompt, the toggle-all box, the send button and the scrolling list of
	/// friends.
	/// </summary>
	private static void FacebookGiftPopup(FacebookToggleUserPopup popup)
	{
		GameObject panel = Child(popup.gameObject, "Anchor_Top/PopupPanel");
		Add<UILabel>(panel, "TitleBar/Title/Title").gameObject.AddComponent<LocalizedObject>();
		GameObject content = Child(panel, "Content");
		foreach (string type in Enum.GetNames(typeof(FBGift.Types)))
		{
			Child(content, type);
		}
		Add<MeshRenderer>(content, "Item/ObjectHolder/Object").gameObject.AddComponent<MeshFilter>();
		Add<UILabel>(content, "Message").gameObject.AddComponent<LocalizedObject>();
		TextLabel(content, "Amount");
		Add<UILabel>(content, "ConnectWithFacebook/Reward/Reward").gameObject.AddComponent<LocalizedObject>();
		Child(content, "UserFields/ScrollCollider");
		Add<UIToggle>(content, "ToggleField/ToggleBox");
		Child(content, "ToggleField/ToggleBox/Check");
		Child(content, "ToggleField/InactiveToggleBox");
		TextLabel(content, "ToggleField/Title");
		Button<Button>(content, "SendButton");

		GameObject field = Prefab("FacebookToggleUserField");
		Add<UILabel>(field, "DisplayName");
		Add<UITexture>(field, "ProfilePicture");
		Add<UIToggle>(field, "ToggleBox");
		foreach (string part in new[] { "ToggleBox/Check", "GiftActive", "GiftInactive", "Installed" })
		{
			Child(field, part);
		}
		Set(field.AddComponent<FacebookToggleUserField>(), "widgetToCheck", Add<UISprite>(field, "Background"));

		ScrollViewSettings settings = new ScrollViewSettings();
		Set(settings, "scrollView", Add<UIScrollView>(content, "UserFields/ScrollView"));
		Set(settings, "parent", Add<UIGrid>(content, "UserFields/ScrollView/Grid").transform);
		Set(settings, "objectPrefab", field);
		Set(settings, "uiObject", popup);
		Set(popup, "scrollViewSettings", settings);
	}

	/// <summary>
	/// A label whose colour follows its type and state, kept after its first colouring.
	/// </summary>
	private static void TextLabel(GameObject parent, string path)
	{
		GameObject label = Child(parent, path);
		label.SetActive(false);
		label.AddComponent<UILabel>();
		Set(label.AddComponent<Label>(), "isStatic", false);
		label.SetActive(true);
	}

	/// <summary>
	/// The start-of-game message popup: one page layout per message type with its title and
	/// description, the holder of a message's prefab, the page buttons and the continue button.
	/// </summary>
	private static void StartOfGameMessagePopup(GameObject panel)
	{
		GameObject content = Child(panel, "Content");
		foreach (string type in Enum.GetNames(typeof(StartOfGameMessage.MessageTypes)))
		{
			Add<UILabel>(content, type + "/Title");
			Add<UILabel>(content, type + "/Description");
		}
		Child(content, "Prefab/Object");
		Child(content, "Next/Disabled");
		Child(content, "Previous/Disabled");
		Add<UILabel>(content, "ContinueButton/Title");
	}
}
