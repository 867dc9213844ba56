using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

#pragma warning disable 0649

/// <summary>
/// Handles the Start Game Transition where we connect to facebook and other various conditions that need to be met
/// </summary>
public class StartGameTransition : Transition
{
	#region Variables

	// Serialized Variables
	[SerializeField] private GameObject loadingBarButtonPrefab;
	
	//=============================
	// PRIVATE
	//=============================

	// Cached Variables
	private UITexture logo;
	private UITexture splash;
	private UISlider buttonSlider;
	private LocalizedObject buttonLocalizedObject;
	
	// References
	private float fadePerFrame = 0.0333f; // Magic number yo wut wut for slides and splash yo
	/// <summary>
	/// Set once loading finishes; StartGame refuses to run until this is true.
	/// </summary>
	private bool loadComplete;
	private UISprite buttonFill;
	/// <summary>
	/// Set while a login request is outstanding; cleared again in FacebookLoginSuccessful.
	/// </summary>
	private bool handlingFacebookLogin;
	/// <summary>
	/// Records a login that finished before loading did, so HandleTransition can start the game
	/// once loading completes.
	/// </summary>
	private bool facebookLoginSuccessful;
	private LoadingBarButton barButton;
	/// <summary>
	/// Splash size before any resolution scaling, kept so UpdateSplash can rescale without
	/// compounding.
	/// </summary>
	private int originalWidth;
	private int originalHeight;

	#endregion

	#region Base Methods

	/// <summary>
	/// Initializations all the lists
	/// </summary>
	public override void InitializeBase ()
	{
		base.InitializeBase();

		// Cache the transforms that we need
		cachedTransforms.Add("Logo", CachedTransform.FindChild("Anchor_Center/Logo"));
		cachedTransforms.Add("Splash", CachedTransform.FindChild("Anchor_Center/Splash"));
		cachedTransforms.Add("FacebookButton", CachedTransform.FindChild("Anchor_Center/Splash/ConnectButton"));

		// Cache other variables
		logo = cachedTransforms["Logo"].FindChild("Panel/Background").GetComponent<UITexture>();
		splash = cachedTransforms["Splash"].FindChild("Background").GetComponent<UITexture>();

		// Update splash
		originalWidth = splash.width;
		originalHeight = splash.height;
		UpdateSplash();
	}

	/// <summary>
	/// Update splash textures and stuff
	/// </summary>
	public void UpdateSplash ()
	{
		// Example: 1024 wide at a ResolutionFactor of 1.5 becomes 1536.
		splash.width = Mathf.RoundToInt(originalWidth * Manager<MenuManager>.Instance.ResolutionFactor);
		splash.height = Mathf.RoundToInt(originalHeight * Manager<MenuManager>.Instance.ResolutionFactor);
	}

	/// <summary>
	/// Initializes variables that need to be created/cashed
	/// </summary>
	protected override void Initialize ()
	{
		// Must run after InitializeBase, because the button is parented under the cached "Splash"
		// transform.
		barButton = InitializeObject(Manager<ThemeEventManager>.Instance.GetGameObject(loadingBarButtonPrefab), "LoadingBarButton", cachedTransforms["Splash"]) as LoadingBarButton;
		barButton.CachedTransform.localPosition = barButton.Position;

		buttonFill = barButton.CachedTransform.FindChild("Bar/Foreground").GetComponent<UISprite>();
		buttonSlider = barButton.CachedTransform.FindChild("Bar").GetComponent<UISlider>();
		buttonLocalizedObject = buttonSlider.transform.FindChild("Play").GetComponent<LocalizedObject>();

		// The button starts full, shows "LOADING" and waits until the load outcome replaces the
		// label.
		UpdateButton("LOADING", barButton.LoadingColor);
	}

	/// <summary>
	/// Handles initialization of stuff when it gets activated
	/// </summary>
	public override void Enable ()
	{
		base.Enable();
		UpdatePercentage(0f);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Makes us run Facebook Login
	/// </summary>
	public void Login ()
	{
		// A broken save blocks login, so cloud data can't be written over it.
		if (!HandleData.BrokenSaveGame)
		{
			handlingFacebookLogin = true;
			Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.All, FacebookLoginSuccessful);
		}
	}

	/// <summary>
	/// Targeted Facebook login, so the static button gets served right
	/// </summary>
	public void FacebookLoginSuccessful ()
	{
		// Make sure our menu still exists before starting the game
		if (Manager<MenuManager>.Instance.Transitions.Exists("StartGameTransition")) 
		{
			handlingFacebookLogin = false;
			cachedTransforms["FacebookButton"].gameObject.SetActive(false);

			// Only deals with event rewards
			if (!StartGame())
			{
				facebookLoginSuccessful = true;
			}
		}
	}

	/// <summary>
	/// Handles whether or not to active the facebook buttons
	/// </summary>
	public void HandleFacebookLogin ()
	{
		cachedTransforms["FacebookButton"].gameObject.SetActive(BuildProfile.Instance.FacebookActive);
	}

	#endregion

	#region Transition Methods

	/// <summary>
	/// Handles all the extra transition logic
	/// </summary>
	/// <returns>The coroutine.</returns>
	public override IEnumerator HandleTransition ()
	{
		// Prerequisite things
		UpdateBar(Manager<ConnectionManager>.Instance.ConnectionType);
		// On a connection error the bar stays showing the error and the rest of the sequence never
		// runs.
		if (Manager<ConnectionManager>.Instance.ConnectionType == ConnectionManager.ConnectionTypes.Error) yield break;

		splash.mainTexture = Manager<ThemeEventManager>.Instance.GetTexture(splash.mainTexture);

		// Wait for the splash to show
		yield return new WaitForSeconds(1f);

		// Fade the logo out
		while (logo.alpha > 0f) 
		{
			logo.alpha -= fadePerFrame;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		// Clamp the overshoot, since the last subtraction can leave alpha slightly negative.
		logo.alpha = 0f;
		cachedTransforms["Logo"].gameObject.SetActive(false);

		// Check for old clients
		yield return StartCoroutine(Manager<ConnectionManager>.Instance.IsSteamEnabled());
		// Only a run that has not failed is checked for a store subscription; without one it is
		// marked as an error.
		if (Manager<ConnectionManager>.Instance.ConnectionType != ConnectionManager.ConnectionTypes.Error)
		{
			if (!SteamApps.BIsSubscribed())
			{
				Manager<ConnectionManager>.Instance.ConnectionType = ConnectionManager.ConnectionTypes.Error;
			}
		}

		// Wait a frame before checking saves
		yield return null;

		// Check for previous save
		if (Manager<ConnectionManager>.Instance.ConnectionType != ConnectionManager.ConnectionTypes.Error && HandleData.HasSaveData)
		{
			// Save off and reset the popup's original UI Camera depth (since this will erroneously override the background UI Camera)
			float originalDepth = Manager<MenuManager>.Instance.Popups.UICamera.GetComponent<Camera>().depth;
			Manager<MenuManager>.Instance.Popups.UICamera.GetComponent<Camera>().depth = 10f;
			yield return StartCoroutine(Manager<GameManager>.Instance.HandlePopup("SaveGamePopup"));
			Manager<MenuManager>.Instance.Popups.UICamera.GetComponent<Camera>().depth = originalDepth;
		}
		UpdateBar(Manager<ConnectionManager>.Instance.ConnectionType);

		// Wait a frame before continuing
		yield return null;

		// If things initialized poorly, do not proceed
		if (Manager<ConnectionManager>.Instance.ConnectionType != ConnectionManager.ConnectionTypes.Connected) yield break;

		// If we came from a Facebook Login we need to wait for the Parse Cloud Data to download (if it's going to)
		// We also need to be logged in already
		if (Manager<FacebookManager>.Instance.loginCalledFromInit)
		{
			// Polls each frame with no timeout, so if the download flag never becomes true this
			// waits forever.
			while (!Manager<ParseManager>.Instance.IsCloudDataDownloaded)
			{
				yield return null;
			}
		}

		// Load up our game
		yield return StartCoroutine(Manager<GameManager>.Instance.InitializeGame());
		if (HandleData.BrokenSaveGame)
		{
			UpdateBar(ConnectionManager.ConnectionTypes.Error);
			HandleBrokenSaveGame();
		}
		else
		{
			// Update all the stuffs
			bool hasSaveData = HandleData.HasKey(HandleData.ActiveSaveId);
			UpdateButton(hasSaveData ? "CONTINUE" : "START", barButton.FinishedColor);
			loadComplete = true;
			// Clearing the coroutine is required because StartGame only runs when coroutine is
			// null.
			coroutine = null;

			// Replays a login that finished while loading was still going on.
			if (facebookLoginSuccessful)
			{
				facebookLoginSuccessful = false;
				StartGame();
			}
		}
	}

	/// <summary>
	/// Handles the broken save game.
	/// </summary>
	private void HandleBrokenSaveGame (bool sendAnalytics = false)
	{
		int id = TimeData.GetUnixTimestamp();
		string brokenSaveData = HandleData.BrokenSaveData;
		List<string> saveData = new List<string>();

		// Split the save data up into pieces we can display
		while (!string.IsNullOrEmpty(brokenSaveData))
		{
			// Splits into pieces of up to 8000 characters; for example 20000 characters give 8000,
			// 8000 and 4000.
			saveData.Add(brokenSaveData.Substring(0, Mathf.Min(8000, brokenSaveData.Length)));
			brokenSaveData = brokenSaveData.Substring(saveData.Last().Length);
		}

		// Log off the save data pieces
		foreach (string data in saveData)
		{
			// IndexOf returns the first match, so two identical pieces would both be logged with
			// the lower index.
			string log = string.Format("[CorruptSave]-ID:{0}-P:{1}-D:({2})", id, saveData.IndexOf(data), data);
			if (sendAnalytics)
			{
				Manager<AnalyticsManager>.Instance.SubmitCritical(log);
			}
			else
			{
				Debug.LogError(log);
			}
		}
	}

	/// <summary>
	/// Handles update the connect button' bar based on the current connection type
	/// </summary>
	/// <param name="connectionType">Connection type.</param>
	private void UpdateBar(ConnectionManager.ConnectionTypes connectionType)
	{
		// Only UpdateAvailable and Error change the bar; every other state leaves it as it is.
		switch (connectionType)
		{
			case ConnectionManager.ConnectionTypes.UpdateAvailable:
				UpdateButton("UPDATE_AVAILABLE", barButton.UpdateColor);
				break;

			case ConnectionManager.ConnectionTypes.Error:
				UpdateButton("CONNECTION_ERROR", barButton.ErrorColor);
				break;
		}
	}

	/// <summary>
	/// Updates the button colors/content based on the given id and color
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="color">Color.</param>
	private void UpdateButton (string id, Color color)
	{
		// Whatever label is shown, the bar is drawn full.
		UpdatePercentage(1f);
		buttonLocalizedObject.UpdateLabel(id);

		if (id.Equals("CONNECTION_ERROR"))
		{
			// Only the error label text turns white; other labels keep the colour they already
			// have.
			buttonLocalizedObject.GetComponent<UILabel>().color = Color.white;
		}

		buttonFill.color = color;
	}

	/// <summary>
	/// Updates the slider percentage for the connect button
	/// </summary>
	/// <param name="percentage">Percentage.</param>
	public void UpdatePercentage (float percentage)
	{
		buttonSlider.value = percentage;
	}

	/// <summary>
	/// Starts the game on click of the start game button
	/// </summary>
	public bool StartGame ()
	{
		// Only let us click button if the game is loaded
		if (!facebookLoginSuccessful && loadComplete && coroutine == null && Manager<ConnectionManager>.Instance.IsConnected)
		{
			// Assigning the coroutine first means a second click is rejected straight away.
			coroutine = StartCoroutine(EndTransition());

			if (!Manager<AudioManager>.Instance.IsPlaying("Music2"))
			{
				Manager<AudioManager>.Instance.Play("Music2");
			}

			Manager<AudioManager>.Instance.Play("button");
			// These sounds are suppressed while the tutorial resumes, so the click just played
			// isn't doubled by tutorial sounds.
			using (new AudioIgnore("tutorial-message-in", "quest-update", "quest-complete", "button"))
			{
				Manager<TutorialManager>.Instance.ResumeTutorial();
				Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.StartGame);
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Handles the end transition
	/// </summary>
	/// <returns>The transition.</returns>
	public IEnumerator EndTransition ()
	{
		// Close the facebook panel if it's open
		cachedTransforms["FacebookButton"].gameObject.SetActive(false);
		barButton.gameObject.SetActive(false);

		// Wait a frame
		yield return new WaitForSeconds(Time.deltaTime);
		{
			// The popup coroutine is run on GameManager because this object is deactivated and
			// removed further down.
			Manager<GameManager>.Instance.StartCoroutine(Manager<GameManager>.Instance.HandlePopups());
		}

		// Fade the splash away
		while (splash.alpha > 0f) 
		{
			splash.alpha -= fadePerFrame;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		splash.alpha = 0f;
		cachedTransforms["Splash"].gameObject.SetActive(false);

		// Mark us as complete
		complete = true;
		HandleComplete();

		// Clear all variables cached here
		loadingBarButtonPrefab = null;
		logo = null;
		splash = null;
		buttonSlider = null;
		buttonLocalizedObject = null;
		buttonFill = null;
		barButton = null;

		// Remove ourselves from the Menu Manager's database
		Manager<MenuManager>.Instance.Transitions.Remove(className);
	}

	#endregion
}
