/*
 * Switches a tab between two child panels, the settings list and the language picker, keeping one
 * enabled at a time. Show always returns to the settings list, and InitializeBase must run first
 * to cache both panels.
 */
using UnityEngine;

using P31.Extensions;

public class SettingsTab : Tab {

	// Private
	private SettingsContent settingsContent;
	private LanguageSelectContent languageSelectContent;


	// Overrides
	public override void InitializeBase() {
		base.InitializeBase();

		settingsContent = CachedTransform.FindChild("Content/Settings").GetComponent<SettingsContent>();
		languageSelectContent = CachedTransform.FindChild("Content/LanguageSelect").GetComponent<LanguageSelectContent>();
	}

	public override void Show() {
		base.Show();
		ResetTab();
	}

	public void OpenLanguageSelect() {
		settingsContent.Disable();
		languageSelectContent.Enable();
	}

	public override void ResetTab() {
		base.ResetTab();

		settingsContent.Enable();
		languageSelectContent.Disable();
	}
}
