using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings screen (job 66) and the support link.
/// </summary>
public class SettingsTests : GameTest
{
	private SettingsContent BuildSettings()
	{
		UiTestScene.GameWithoutSaving();
		Manager<LocalizationManager>.Instance.LocalizationLanguages.Add(new LocalizationLanguage(LocalizationManager.Languages.English_US));
		Manager<LocalizationManager>.Instance.Initialize();
		GameObject ui = UiTestScene.UI();
		GameObject content = StartScene.Child(ui, "Popups/InventoryPopup/SettingsContent");
		StartScene.Child(content, "SettingsPanel/Table").AddComponent<UITable>();
		foreach (string row in new[] { "06_LanguageSettings", "07_UsernameSettings", "08_GameCircleSettings", "09_RetrievePurchases", "02_NotificationSettings", "03_TimerSettings", "05_FacebookSettings", "12_DeleteSaveGame", "13_PremiumSettings", "14_Controls", "15_Achievements" })
		{
			StartScene.Child(content, "SettingsPanel/Table/" + row);
		}
		foreach (string button in new[] { "01_SoundSettings/Music/MusicButton", "01_SoundSettings/Sound/SoundButton", "02_NotificationSettings/GameNotifications/GameNotificationsButton", "02_NotificationSettings/FeatureNotifications/FeatureNotificationsButton", "05_FacebookSettings/FacebookConnect/FacebookConnectButton", "05_FacebookSettings/Share/ShareButton", "03_TimerSettings/AdTimers/AdTimersButton", "08_GameCircleSettings/GameCircle/GameCircleButton", "14_Controls/Movement/MovementButton", "14_Controls/Timers/TimerButton" })
		{
			UiTestScene.Button(content, "SettingsPanel/Table/" + button);
		}
		StartScene.Child(content, "SettingsPanel/Table/06_LanguageSettings/Language/LanguageButton/Title").AddComponent<UILabel>();
		GameObject googleTitle = StartScene.Child(content, "SettingsPanel/Table/08_GameCircleSettings/GameCircle/Title");
		googleTitle.AddComponent<UILabel>();
		googleTitle.AddComponent<LocalizedObject>();
		SettingsContent settings = content.AddComponent<SettingsContent>();
		settings.Enable();
		return settings;
	}

	[Fact]
	public void SettingsToggles_FlipTheOptionsAndTheirButtons()
	{
		SettingsContent settings = BuildSettings();
		UISprite musicSprite = settings.transform.Find("SettingsPanel/Table/01_SoundSettings/Music/MusicButton/Background").GetComponent<UISprite>();
		Assert.Equal(Color.black, musicSprite.color);

		settings.ToggleMusic();
		settings.ToggleSound();
		settings.ToggleMovement();

		Options options = Manager<DataManager>.Instance.Options;
		Assert.False(options.MusicEnabled);
		Assert.False(options.SoundEnabled);
		Assert.True(options.DefaultIsRunning);
		Assert.Equal(Color.white, musicSprite.color);
	}

	[Fact]
	public void ToggledOptions_AreSavedOnlyWhileOffTheirDefaultAndReloaded()
	{
		BuildSettings();
		Options options = Manager<DataManager>.Instance.Options;
		options.ToggleMusic();
		options.ToggleMovement();
		options.ToggleSound();
		options.ToggleSound();

		Hashtable save = new Hashtable();
		options.GetData(save);
		Options loaded = new Options();
		loaded.SetData(save["Options"] as Hashtable);

		Assert.False(((Hashtable)save["Options"]).ContainsKey("Sound"));
		Assert.False(loaded.MusicEnabled);
		Assert.True(loaded.DefaultIsRunning);
		Assert.True(loaded.SoundEnabled);
	}

	[Fact]
	public void FeedbackButton_OpensTheSupportPageInTheBrowserWithoutSteamOverlay()
	{
		UiTestScene.UI();
		new GameObject("FeedbackButton").AddComponent<FeedbackButton>().HandleFeedback();

		Assert.Equal(new[] { "http://support.example/" }, Application.OpenedUrls);
	}
}

/// <summary>
/// Localization and the language switch (job 65), on the start screen's shipped text file.
/// </summary>
public class LocalizationTests : GameTest
{
	public override void Dispose()
	{
		base.Dispose();
		UiTestScene.RemoveFiles();
	}

	private static UILabel LoadingLabel()
	{
		GameObject go = new GameObject("Play");
		go.SetActive(false);
		UILabel label = go.AddComponent<UILabel>();
		LocalizedObject localized = go.AddComponent<LocalizedObject>();
		localized.FolderPath = "Menus";
		localized.FileName = "StartGameTransition";
		go.SetActive(true);
		localized.UpdateLabel("LOADING");
		return label;
	}

	[Fact]
	public void Labels_ShowTheSavedLanguageAndFollowALanguageSwitch()
	{
		UiTestScene.WriteResource("Data/Localization/German/Menus/StartGameTransition.txt", "// Startbildschirm\nLOADING = Laden\nSTART = Start\n");
		PlayerPrefs.SetInt("Language", (int)LocalizationManager.Languages.German);
		UiTestScene.Managers(typeof(LocalizationManager));
		LocalizationManager localization = Manager<LocalizationManager>.Instance;
		localization.AddLocalizationFile(new System.Collections.Generic.List<string> { "Menus" }, "StartGameTransition");
		localization.Initialize();
		UILabel label = LoadingLabel();

		Assert.Equal("Laden", label.text);

		localization.UpdateLanguage(LocalizationManager.Languages.English_US);
		localization.ActiveLocalizedObjects.ForEach(l => l.RefreshLabel());

		Assert.Equal("Loading", label.text);
		Assert.Equal((int)LocalizationManager.Languages.English_US, PlayerPrefs.GetInt("Language"));
	}
}
