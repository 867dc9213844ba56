using System.Collections;
using UnityEngine;

/// <summary>
/// Starter pack button.
/// </summary>
public class StarterPackButton : UIObject {
	#region Main Attributes
	/// <summary>
	/// The starter pack.
	/// </summary>
	private StarterPack starterPack;

	/// <summary>
	/// The time localized object.
	/// </summary>
	private LocalizedObject timeLocalizedObject;

	/// <summary>
	/// The limit to start showing the timer.
	/// </summary>
	[SerializeField]
	private int showTimerLimit = 15 * 60;
	#endregion

	#region Properties
	/// <summary>
	/// Gets the starter pack.
	/// </summary>
	/// <value>The starter pack.</value>
	public StarterPack StarterPack {
		get {
			return starterPack;
		}
	}
	#endregion

	#region Main Methods
	/// <summary>
	/// Initializes the base.
	/// </summary>
	public override void InitializeBase() {
		base.InitializeBase();
		timeLocalizedObject = CachedTransform.FindChild("LimitedOffer/Bar/Text").GetComponent<LocalizedObject>();
		// Stays hidden until a starter pack is set.
		Hide();
	}

	/// <summary>
	/// Handles the feedback.
	/// </summary>
	public void HandleFeedback() {
		if(gameObject.activeInHierarchy) {
			// Started by name so Disable can stop it by name; coroutines cannot start on an
			// inactive object.
			StartCoroutine("UpdateStarterPack");
		}
	}

	/// <summary>
	/// Enable this instance.
	/// </summary>
	public override void Enable() {
		base.Enable();
		// Resets the text, since the loop only writes once the limit is reached.
		timeLocalizedObject.UpdateLabel("SPECIAL_OFFER");
	}

	/// <summary>
	/// Disable this instance.
	/// </summary>
	public override void Disable() {
		base.Disable();
		StopCoroutine("UpdateStarterPack");
	}
	
	/// <summary>
	/// Updates the starter pack.
	/// </summary>
	private IEnumerator UpdateStarterPack() {
		// Ends by itself when the pack is cleared or expires, or when the object goes inactive.
		while(starterPack != null && starterPack.IsActive && gameObject.activeInHierarchy) {	
			if(starterPack.TimeEvent.TimeLeft <= showTimerLimit) {
				timeLocalizedObject.UpdateLabel("TIME_LEFT", starterPack.TimeEvent.TimeFormatted);
			}

			// Checks twice a second.
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Updates the starter pack.
	/// </summary>
	/// <param name="_starterPack">Starter pack.</param>
	public void UpdateStarterPack(StarterPack _starterPack) {
		// Setting the same pack again does not restart the timer.
		if(starterPack != _starterPack) {
			starterPack = _starterPack;
			
			if(starterPack != null) {
				Enable();
				HandleFeedback();
			}
			else {
				Disable();
			}
		}
	}

	/// <summary>
	/// Open this instance.
	/// </summary>
	public void Open() {
		(Manager<MenuManager>.Instance.Get<Popup>("StarterPackPopup") as StarterPackPopup).StarterPack = starterPack;
		Manager<MenuManager>.Instance.Set<Popup>("StarterPackPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}
	#endregion
}
