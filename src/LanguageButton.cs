/*
 * Shows one language's display name and switches the game to that language. Setting Language
 * updates the title label. UpdateLanguage starts the switch only when the language differs from
 * the current one, and the coroutine shows a progress message for at least 1.5 seconds. It then
 * closes the message, refreshes the localized labels and re-enables the inventory popup's selected
 * tab.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Language button.
/// </summary>
public class LanguageButton : Button {
	#region Main Attributes
	/// <summary>
	/// The language.
	/// </summary>
	private LocalizationManager.Languages language;

	#endregion

	#region Properties
	/// <summary>
	/// Gets or sets the language.
	/// </summary>
	/// <value>The language.</value>
	public LocalizationManager.Languages Language {
		get {
			return language;
		}
		set {
			language = value;
			// The enum value, cast to int, is used as the index into the localization language
			// list.
			CachedTransform.FindChild("Title").GetComponent<UILabel>().text = Manager<LocalizationManager>.Instance.LocalizationLanguages[(int)language].DisplayName;
		}
	}
	#endregion

	#region Main Methods
	/// <summary>
	/// Updates the language.
	/// </summary>
	public void UpdateLanguage() {
		if(Manager<LocalizationManager>.Instance.Language != language) {
			StartCoroutine(HandleLanguage());
		}
	}

	/// <summary>
	/// Handles the language.
	/// </summary>
	/// <returns>The language.</returns>
	private IEnumerator HandleLanguage() {
		var timeStarted = Time.realtimeSinceStartup;

		(Manager<MenuManager>.Instance.Get<Message>("ProgressMessage") as ProgressMessage).UpdateMessage(ProgressMessage.MessageTypes.ChangingLanguage);
		Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

		// The wait lets the progress message appear before the language switch runs.
		yield return new WaitForSeconds(Time.deltaTime);
		Manager<LocalizationManager>.Instance.UpdateLanguage(language);

		yield return new WaitForSeconds(Time.deltaTime);
		var elapsed = Time.realtimeSinceStartup - timeStarted;

		// Sets a minimum on screen time for the message. For example, if 0.4 s has passed, the
		// code waits another 1.1 s.
		if(elapsed < 1.5f) {
			yield return new WaitForSeconds(1.5f - elapsed);
		}

		// An empty name is passed to Set, which replaces the progress message.
		Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

		// Labels are refreshed only after the language has changed, so they show the new text.
		foreach(var localizedObject in Manager<LocalizationManager>.Instance.ActiveLocalizedObjects) {
			localizedObject.RefreshLabel();
		}

		(Manager<MenuManager>.Instance.Get<Popup>("InventoryPopup") as InventoryPopup).SelectedTab.Enable();
	}
	#endregion
}
