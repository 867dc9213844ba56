/*
 * Covers the inventory's settings tab, reached through OpenSettings, and the sounds at the start,
 * each from the program's start. The toggles are checked in the stored options, the button colour
 * and the music volume. The picked language is checked after a scene rebuild that keeps the data
 * folder and prefs. Pressing start is checked for its audio objects and its looping music.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The settings tab, the language switch, and the start's sounds, each from
/// the program's start.
/// </summary>
public class InterfaceTests : GameTest
{
	/// <summary>
	/// Opens the inventory from the HUD and picks the settings tab.
	/// </summary>
	internal static SettingsTab OpenSettings()
	{
		return (SettingsTab)EconomyTest.OpenTab(InventoryPopup.TabPaths.SettingsTab).SelectedTab;
	}

	[Fact]
	public void SettingsToggleMutesTheMusicAndMakesRunningTheDefault()
	{
		StartOwned();
		Play();
		PlayIntro();
		SettingsContent settings = OpenSettings().GetComponentInChildren<SettingsContent>();
		UISprite music = settings.transform.Find("SettingsPanel/Table/01_SoundSettings/Music/MusicButton/Background").GetComponent<UISprite>();
		ButtonColor colors = Manager<MenuManager>.Instance.ButtonColors[0];
		// While music is on, its button shows the pressed colour; once toggled off, it shows the
		// plain colour.
		Assert.Equal(colors.PressedColor, music.color);

		settings.ToggleMusic();
		settings.ToggleMovement();

		Assert.False(Manager<DataManager>.Instance.Options.MusicEnabled);
		Assert.True(Manager<DataManager>.Instance.Options.DefaultIsRunning);
		Assert.Equal(colors.Color, music.color);
		Assert.Equal(0f, Manager<AudioManager>.Instance.GetAudioSource("Music2").volume);
	}

	[Fact]
	public void LanguagePickedInTheSettingsIsTheOneTheNextStartSpeaks()
	{
		StartOwned();
		Play();
		PlayIntro();
		SettingsTab tab = OpenSettings();
		tab.OpenLanguageSelect();

		tab.transform.Find("Content/LanguageSelect/LanguagePanel/Table/01_German").GetComponent<LanguageButton>().UpdateLanguage();
		// Waits for the language change's message to close and for the settings content to be
		// rebuilt.
		RunUntil(() => !Manager<MenuManager>.Instance.MessageActive && tab.GetComponentInChildren<SettingsContent>() != null);

		Assert.Equal("GERMAN", tab.transform.Find("Content/Settings/SettingsPanel/Table/06_LanguageSettings/Language/LanguageButton/Title").GetComponent<UILabel>().text);
		// Resetting the host and rebuilding the scene act as a new start while keeping the data
		// folder and PlayerPrefs, so the German label shows the choice was stored.
		Host.Reset();
		BuildScene();
		// The earlier play left a save, so the new start shows the save-game popup.
		RunUntil(() => Manager<MenuManager>.Instance.Initialized && Manager<MenuManager>.Instance.Popups.Current is SaveGamePopup, 3000);
		Assert.Equal("Laden", LoadingBar.text);
	}

	[Fact]
	public void PressingStartPlaysTheClickAndLoopsTheMusic()
	{
		StartOwned();

		Play();

		AudioManager audio = Manager<AudioManager>.Instance;
		// There is one child under AudioObjects for each audio object.
		Assert.Equal(audio.NumberOfAudioObjects, GameObject.Find("AudioObjects").transform.childCount);
		AudioSource music = audio.GetAudioSource("Music2");
		Assert.Equal("Music2", music.clip.name);
		Assert.True(music.loop && music.isPlaying);
		Assert.Equal("button", audio.Sounds["button"].Clip.name);
	}
}
