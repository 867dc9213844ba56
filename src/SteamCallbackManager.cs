/*
 * Relays Steamworks callbacks as C# events. Start registers a handler for overlay,
 * microtransaction, DLC, activation-code and proof-of-purchase results, and each handler passes
 * its payload on to any subscribers. Registration happens only if SteamManager is already
 * initialized when Start runs; otherwise no callbacks are created and none of the events ever
 * fire. The overlay handler also records whether the overlay is showing.
 */
using UnityEngine;
using Steamworks;

public class SteamCallbackManager : SA_Singleton<SteamCallbackManager> {

	
	/// <summary>
	/// Starts false and is updated only by the overlay callback.
	/// </summary>
	private bool _overlayEnabled;
	
	
	public event System.Action<GameOverlayActivated_t> OnGameOverlayActivated;
	public event System.Action<MicroTxnAuthorizationResponse_t> OnMicroTxnAuthorization;
	public event System.Action<DlcInstalled_t> OnDLCInstalled;
	public event System.Action<RegisterActivationCodeResponse_t> OnRegisterActivationCodeResponse;
	public event System.Action<AppProofOfPurchaseKeyResponse_t> OnAppProofOfPurchaseKeyResponse;
	
	public bool OverlayEnabled {
		get {
			return _overlayEnabled;
		}
	}
	
	#region callbacks
	/// <summary>
	/// The Callback objects are kept in fields so each registration stays referenced for the life
	/// of this component.
	/// </summary>
	private Steamworks.Callback<GameOverlayActivated_t> overlayCallback;
	private Steamworks.Callback<MicroTxnAuthorizationResponse_t> microTxnAuthorizationCallback;
	private Steamworks.Callback<DlcInstalled_t> dlcInstalledCallback;
	public Steamworks.Callback<RegisterActivationCodeResponse_t> registerActivationCodeResponseCallback;
	public Steamworks.Callback<AppProofOfPurchaseKeyResponse_t> appProofOfPurchaseKeyResponseCallback;
	#endregion


	
	private void Start() {
		if(SteamManager.Initialized) {
			//install all callbacks
			overlayCallback = Steamworks.Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivatedCallback);
			microTxnAuthorizationCallback = Steamworks.Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationCallback);
			dlcInstalledCallback = Steamworks.Callback<DlcInstalled_t>.Create(OnDLCInstalledCallback);
			registerActivationCodeResponseCallback = Steamworks.Callback<RegisterActivationCodeResponse_t>.Create(OnRegisterActivationCodeResponseCallback);
			appProofOfPurchaseKeyResponseCallback = Steamworks.Callback<AppProofOfPurchaseKeyResponse_t>.Create(OnAppProofOfPurchaseKeyResponseCallback);
			Debug.Log("SteamCallbackManager initialized...");
		}
	}

	private void OnAppProofOfPurchaseKeyResponseCallback(AppProofOfPurchaseKeyResponse_t param) {
		// With no subscribers the result is dropped; nothing is queued for listeners that
		// subscribe later.
		if(OnAppProofOfPurchaseKeyResponse != null) {
			OnAppProofOfPurchaseKeyResponse(param);
		}
	}

	private void OnRegisterActivationCodeResponseCallback(RegisterActivationCodeResponse_t param) {
		if(OnRegisterActivationCodeResponse != null) {
			OnRegisterActivationCodeResponse(param);		
		}
	}

	
	private void OnDLCInstalledCallback(DlcInstalled_t param) {
		if(OnDLCInstalled != null) {
			OnDLCInstalled(param);		
		}
	}

	private void OnMicroTxnAuthorizationCallback(MicroTxnAuthorizationResponse_t param) {
		if(OnMicroTxnAuthorization != null) {
			OnMicroTxnAuthorization(param);
		}
	}
	
	private void OnGameOverlayActivatedCallback(GameOverlayActivated_t param) {
		// Steam reports the overlay state as a zero or nonzero number. It is converted to a bool
		// here before subscribers run, so they can read OverlayEnabled.
		_overlayEnabled = param.m_bActive != 0;
		
		if(OnGameOverlayActivated != null) {
			OnGameOverlayActivated(param);
		}
	}
	
}
