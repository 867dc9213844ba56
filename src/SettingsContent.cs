/*
 * Drives the settings panel: it caches each row, toggle button and localized title from the scene
 * once, then repaints them from the current options, build profile and service state. Every Update
 * method reads live state and writes it into the UI, and UpdateContent runs all of them and
 * re-lays out the table, so any row can be repainted alone. Toggle handlers flip the stored option
 * first and then repaint only their own row, which keeps the UI in step with the option it just
 * changed. The remaining handlers open menus, popups or pages through the menu manager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using P31.Extensions;

/// <summary>
/// The row and title lookups in Initialize must succeed for every path, since each result is used
/// at once; a missing child leaves FindChild returning null and the following GetComponent call
/// throws.
/// </summary>
public class SettingsContent : UIObject {

	// Private
	private Dictionary<string, LocalizedObject> localizedObjects = new Dictionary<string, LocalizedObject>();
	/// <summary>
	/// Filled only through CacheObject; Dictionary.Add throws on a repeated id, so each id can be
	/// cached once.
	/// </summary>
	private Dictionary<string, Button> buttons = new Dictionary<string, Button>();

	private UILabel languageButtonLabel;
	private UITable uiTable;

	/// <summary>
	/// Title of the Game Circle row itself, kept apart from localizedObjects["GameCircle"], which
	/// is the title on that row's button.
	/// </summary>
	private LocalizedObject googleServiceLocalizedObject;


	// Overrides
	protected override void Initialize() {
		base.Initialize();
		// Row containers are stored under short keys so the Update methods can show or hide a
		// whole row by key.
		InitializeBase();

		cachedTransforms.Add("Language", CachedTransform.FindChild("SettingsPanel/Table/06_LanguageSettings"));
		cachedTransforms.Add("Username", CachedTransform.FindChild("SettingsPanel/Table/07_UsernameSettings"));
		cachedTransforms.Add("GameCircle", CachedTransform.FindChild("SettingsPanel/Table/08_GameCircleSettings"));
		cachedTransforms.Add("RetrievePurchases", CachedTransform.FindChild("SettingsPanel/Table/09_RetrievePurchases"));
		cachedTransforms.Add("Notifications", CachedTransform.FindChild("SettingsPanel/Table/02_NotificationSettings"));
		cachedTransforms.Add("AdTimers", CachedTransform.FindChild("SettingsPanel/Table/03_TimerSettings"));
		cachedTransforms.Add("FacebookConnect", CachedTransform.FindChild("SettingsPanel/Table/05_FacebookSettings"));
		cachedTransforms.Add("RemoveSaveGame", CachedTransform.FindChild("SettingsPanel/Table/12_DeleteSaveGame"));
		cachedTransforms.Add("PremiumSettings", CachedTransform.FindChild("SettingsPanel/Table/13_PremiumSettings"));
		cachedTransforms.Add("Controls", CachedTransform.FindChild("SettingsPanel/Table/14_Controls"));
		cachedTransforms.Add("Achievements", CachedTransform.FindChild("SettingsPanel/Table/15_Achievements"));

		// Each id here names a button whose label text and pressed state are driven by
		// UpdateToggle or a dedicated Update method.
		CacheObject("Music", "SettingsPanel/Table/01_SoundSettings/Music/MusicButton");
		CacheObject("Sound", "SettingsPanel/Table/01_SoundSettings/Sound/SoundButton");
		CacheObject("GameNotifications", "SettingsPanel/Table/02_NotificationSettings/GameNotifications/GameNotificationsButton");
		CacheObject("FeatureNotifications", "SettingsPanel/Table/02_NotificationSettings/FeatureNotifications/FeatureNotificationsButton");
		CacheObject("FacebookConnect", "SettingsPanel/Table/05_FacebookSettings/FacebookConnect/FacebookConnectButton");
		CacheObject("ShareMessages", "SettingsPanel/Table/05_FacebookSettings/Share/ShareButton");
		CacheObject("AdTimers", "SettingsPanel/Table/03_TimerSettings/AdTimers/AdTimersButton");
		CacheObject("GameCircle", "SettingsPanel/Table/08_GameCircleSettings/GameCircle/GameCircleButton");

		CacheObject("Movement", "SettingsPanel/Table/14_Controls/Movement/MovementButton");
		CacheObject("Timers", "SettingsPanel/Table/14_Controls/Timers/TimerButton");

		// The language label is a plain UILabel, not a LocalizedObject, because UpdateLanguage
		// writes the language name straight into it.
		languageButtonLabel = CachedTransform.FindChild("SettingsPanel/Table/06_LanguageSettings/Language/LanguageButton/Title").GetComponent<UILabel>();
		googleServiceLocalizedObject = CachedTransform.FindChild("SettingsPanel/Table/08_GameCircleSettings/GameCircle/Title").GetComponent<LocalizedObject>();
		uiTable = CachedTransform.FindChild("SettingsPanel/Table").GetComponent<UITable>();
	}

	/// <summary>
	/// Registers a button and the LocalizedObject on its "Title" child under one id; for example,
	/// path ".../MusicButton" also caches ".../MusicButton/Title".
	/// </summary>
	private void CacheObject(string id, string path) {
		buttons.Add(id, CachedTransform.FindChild(path).GetComponent<Button>());
		localizedObjects.Add(id, CachedTransform.FindChild(string.Format("{0}/Title", path)).GetComponent<LocalizedObject>());
	}

	public override void Enable() {
		// Repaints on every enable, so options changed elsewhere while the panel was hidden show
		// up when it opens.
		base.Enable();
		UpdateContent();
	}

	/// <summary>
	/// Rows are shown or hidden before the table is flagged, so the reposition lays out only the
	/// rows that end up visible.
	/// </summary>
	public void UpdateContent() {
		UpdateMusic();
		UpdateSound();
		UpdateMovement();
		UpdateTimers();
		UpdateFeatureNotifications();
		UpdateGameNotifications();
		UpdateShareMessages();
		UpdateFacebook();
		UpdateLanguage();
		UpdateUsername();
		UpdateAdTimers();
		UpdateGameCircle();
		UpdateRetrievePurchases();
		UpdateRemoveSaveGame();
		UpdatePremiumSettings();
		UpdateControls();
		UpdateAchievements();
		// Sets the NGUI UITable flag that makes the table reposition its children on its next
		// update, closing the gaps left by hidden rows.
		uiTable.repositionNow = true;
	}

	private void UpdateControls() {
		cachedTransforms["Controls"].gameObject.SetActive(true);
	}

	private void UpdateAchievements() {
		cachedTransforms["Achievements"].gameObject.SetActive(true);
	}

	public void ShowControls() {
		((FeedbackMessage) Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.Controls, new object[0]);
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	public void ShowAchievements() {

		Manager<AchievementsManager>.Instance.ShowAchievementList(false);

	}

	private void UpdatePremiumSettings() {
		cachedTransforms["PremiumSettings"].gameObject.SetActive(true);
	}

	public void ToggleMusic() {
		Manager<DataManager>.Instance.Options.ToggleMusic();
		UpdateMusic();
	}

	public void ToggleSound() {
		Manager<DataManager>.Instance.Options.ToggleSound();
		UpdateSound();
	}

	public void ToggleMovement() {
		Manager<DataManager>.Instance.Options.ToggleMovement();
		UpdateMovement();
	}

	public void ToggleTimers() {
		// Progress-bar floaters for enhancers are hidden on every toggle, whichever way it goes,
		// so none stay on screen from the previous state.
		Manager<DataManager>.Instance.Options.ToggleTimers();

		// Applies Hide only to active floaters whose type is the enhancers progress bar; other
		// floaters are left alone.
		Manager<MenuManager>.Instance.FloaterObjects.ActiveObjects.HandleAction<FloaterObject>(
		f => f.Type == FloaterObjects.FloaterTypes.EnhancersProgressBarFloater,
		f => f.Hide()
		);

		UpdateTimers();
	}

	public void ToggleFeatureNotifications() {
		Manager<DataManager>.Instance.Options.ToggleNotifyFeatures();
		UpdateFeatureNotifications();
	}

	public void ToggleGameNotifications() {
		Manager<DataManager>.Instance.Options.ToggleNotifyEvents();
		UpdateGameNotifications();
	}

	public void ToggleShareMessages() {
		Manager<DataManager>.Instance.Options.ToggleShareMessages();
		UpdateShareMessages();
	}

	public void ToggleAdTimers() {
		Manager<DataManager>.Instance.Options.ToggleAdTimers();
		UpdateAdTimers();
	}

	private void UpdateMusic() {
		this.UpdateToggle("Music", Manager<DataManager>.Instance.Options.MusicEnabled);
	}

	private void UpdateSound() {
		this.UpdateToggle("Sound", Manager<DataManager>.Instance.Options.SoundEnabled);
	}

	private void UpdateMovement() {
		// Movement is shown as a choice between two labels rather than as an on/off toggle.
		localizedObjects["Movement"].UpdateLabel(Manager<DataManager>.Instance.Options.DefaultIsRunning ? "SPEED_RUN" : "SPEED_WALK", null);
	}

	private void UpdateTimers() {
		this.UpdateToggle("Timers", Manager<DataManager>.Instance.Options.EnhancableTimers);
	}

	private void UpdateFeatureNotifications() {
		// Both notification updates hide the same shared row, so neither notification button is
		// visible whatever the option values are.
		cachedTransforms["Notifications"].gameObject.SetActive(false);
	}

	private void UpdateGameNotifications() {
		cachedTransforms["Notifications"].gameObject.SetActive(false);
	}

	private void UpdateShareMessages() {
		this.UpdateToggle("ShareMessages", Manager<DataManager>.Instance.Options.ShareMessages);
	}

	private void UpdateAdTimers() {
		// When advertisements are off in the build, the whole row is hidden and the button and
		// label are left as they were.
		if (BuildProfile.Instance.AdvertisementsEnabled) {
			this.UpdateToggle("AdTimers", Manager<DataManager>.Instance.Options.AdTimers);
		}
		else {
			cachedTransforms["AdTimers"].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// When isActive is true the button is set to Pressed and the title's format argument is the
	/// uppercased "OFF" string; when false it is set to Active with the uppercased "ON" string. The
	/// empty key passes only the argument to UpdateLabel.
	/// </summary>
	private void UpdateToggle(string id, bool isActive) {
		buttons[id].UpdateState(isActive ? Button.States.Pressed : Button.States.Active);
		localizedObjects[id].UpdateLabel(string.Empty, new object[] { isActive ? localizedObjects[id].GetString("OFF").ToUpper() : localizedObjects[id].GetString("ON").ToUpper() });
	}

	public void UpdateFacebook() {
		// Row visibility comes from the build profile, but the state and label below are still set
		// from the login state while the row is hidden.
		cachedTransforms["FacebookConnect"].gameObject.SetActive(BuildProfile.Instance.FacebookActive);
		buttons["FacebookConnect"].UpdateState(Manager<FacebookManager>.Instance.IsLoggedIn ? Button.States.Pressed : Button.States.Active);
		localizedObjects["FacebookConnect"].UpdateLabel(Manager<FacebookManager>.Instance.IsLoggedIn ? "CONNECTED_BUTTON" : "CONNECT_BUTTON", new object[0]);
	}

	public void UpdateLanguage() {
		cachedTransforms["Language"].gameObject.SetActive(Manager<LocalizationManager>.Instance.LanguageSelectEnabled);
		languageButtonLabel.text = Manager<LocalizationManager>.Instance.LanguageName;
	}

	public void UpdateUsername()
	{
		cachedTransforms["Username"].gameObject.SetActive(false);
	}

	public void UpdateGameCircle() {
		// The row is shown only on Android; the title key and the login/logout label are set even
		// when it is hidden.
		cachedTransforms["GameCircle"].gameObject.SetActive(DeviceData.Android);
		googleServiceLocalizedObject.UpdateLabel("GOOGLE_PLAY", new object[0]);
		localizedObjects["GameCircle"].UpdateLabel(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED ? "LOGOUT_BUTTON" : "LOGIN_BUTTON", new object[0]);
	}

	public void UpdateRetrievePurchases() {
		// The purchase-retrieval row is visible only in builds whose store type is Amazon.
		cachedTransforms["RetrievePurchases"].gameObject.SetActive(BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.Amazon);
	}

	public void UpdateRemoveSaveGame() {
		cachedTransforms["RemoveSaveGame"].gameObject.SetActive(false );
	}

	public void ConnectWithFacebook() {
		Manager<FacebookManager>.Instance.ShowConnectPopup();
	}

	public void InviteFriends() {
		((FacebookInviteFriendsPopup) Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup")).UpdateInviteInformation(false);
		Manager<MenuManager>.Instance.Set<Popup>("FacebookInviteFriendsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	/// <summary>
	/// Sets the inventory popup to start on the chat tab and switches that tab to its
	/// "UsernameContent" view.
	/// </summary>
	public void ChangeUsername() {
		((InventoryPopup) Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).StartTab = InventoryPopup.TabPaths.ChatTab;
		((ChatTab) ((InventoryPopup) Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup")).Tabs[InventoryPopup.TabPaths.ChatTab]).UpdateTab("UsernameContent");
	}

	public void HandleGameCircle() {
	}

	public void DeleteSaveGame() {
		// Unlike the message screens opened above, this popup is set with DisableTypes.Hide.
		Manager<MenuManager>.Instance.Set<Popup>("DeleteSaveGamePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide, MenuManager.EnableTypes.Enable, false);
	}

	public void HandleRetrievePurchases() {
	}

	public void About() {
		((FeedbackMessage) Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.About, new object[] { BuildProfile.Instance.VersionNumber });
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	public void Feedback() {
		// The three link handlers each open a fixed external page through the menu manager.
		Manager<MenuManager>.Instance.OpenWebPage("http://support.example-studio.example/", false);
	}

	public void Like() {
		Manager<MenuManager>.Instance.OpenWebPage("fb://profile/000000000000000", false);
	}

	public void PremiumLike() {
		Manager<MenuManager>.Instance.OpenWebPage("https://www.facebook.com/ExampleGamePage", false);
	}
}
