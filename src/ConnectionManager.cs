/*
 * Runs web requests against a set of named server endpoints and records the result in one shared
 * connection state. Initialize registers each endpoint key, and each coroutine builds a request
 * through CreateConnection, yields until it completes, then checks it with HasError. Most
 * coroutines first read PersistantConnection, which forces the state to Connected when the build
 * profile turns persistent connections off, and then they return. Pausing the app marks the state
 * Disconnected, and resuming starts a server-time check and restarts the Music2 track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConnectionManager : Manager<ConnectionManager>
{
	public enum ConnectionTypes
	{
		Disconnected,
		Connected,
		UpdateAvailable,
		Error
	}

	private ConnectionTypes connectionType;

	/// <summary>
	/// Non-null while a resume-triggered GetServerTime is running, which stops a second one from
	/// starting.
	/// </summary>
	private Coroutine onPauseCoroutine;

	public ConnectionTypes ConnectionType { get { return connectionType; } set { connectionType = value; } }
	/// <summary>
	/// This getter has a side effect: when the build profile disables persistent connections, each
	/// read sets the state to Connected before returning false.
	/// </summary>
	public bool PersistantConnection { get { if (!BuildProfile.Instance.PersistantConnection) connectionType = ConnectionTypes.Connected; return BuildProfile.Instance.PersistantConnection; } }
	public bool IsConnected { get { return connectionType == ConnectionTypes.Connected; } }

	public override void Initialize()
	{
		base.Initialize();
		
		// Each key maps to an endpoint name and extension, and CreateConnection later finds its
		// endpoint by this key.
		AddURL("GetServerTime", "get_server_time", ".php");
		AddURL("GetVersion", "get_version_multiple_platform", ".php");
		AddURL("ValidateConnection", "validate_connection", ".php");
		AddURL("CanMakePurchase", "can_make_purchase", ".php");
		AddURL("ValidateTransaction", "validate_transaction", ".php");
		AddURL("NotificationRegister", "notification_register_parse", ".php");
		AddURL("NotificationPublish", "notification_publish_parse", ".php");
		AddURL("RegisterFBUser", "set_userdata", ".php");
		AddURL("AdsPrior", "ads_prior_multiple_platform", ".php");
	}

    public IEnumerator IsSteamEnabled()
    {
		yield return new WaitForSeconds(0.25f);
        
		// The Steam check runs only after a 0.25 second wait; a failure sets the state to Error,
		// and success leaves it unchanged.
		if (!SteamManager.Initialized)
		{
			connectionType = ConnectionTypes.Error;
		}
    }

    public IEnumerator GetAdvertisementPriority()
	{
		if (!PersistantConnection || !BuildProfile.Instance.AdvertisementsEnabled) yield break;

		string urlKey = "AdsPrior";
		Dictionary<string, object> postData = new Dictionary<string, object>() {
			{ "platform", BuildProfile.Instance.StoreVersion.ToString() },
			{ "version", BuildProfile.Instance.VersionCode.ToString() }
		};
		WWW www = CreateConnection(urlKey, postData);

		yield return www;

		// On a request error or an empty reply, the advertisement manager gets null instead of a
		// priority text.
		if (!HasError(www, "[GetAdvertisementPriority]"))
		{
			if (!string.IsNullOrEmpty(www.text))
			{
				Manager<AdvertisementManager>.Instance.SetupAdvertisementPriority(www.text);
			}
			else Manager<AdvertisementManager>.Instance.SetupAdvertisementPriority(null);
		}
		else Manager<AdvertisementManager>.Instance.SetupAdvertisementPriority(null);
	}

	public IEnumerator GetServerTime(bool reconnect = false)
	{
		if (!PersistantConnection) yield break;
			
		bool checkServerTime = true;

		bool isReconnecting = reconnect;
		
		// The body runs at most once: the success path ends with yield break, and every other path
		// reaches the break below.
		while (checkServerTime)
		{
			// The request waits until no menu message is active, so the reconnecting message does
			// not cover another message.
			while (Manager<MenuManager>.Instance.MessageActive)
			{
				yield return new WaitForSeconds(Time.deltaTime);
			}

			if (isReconnecting)
			{
				((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.Reconnecting);
				Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
				yield return new WaitForSeconds(1.5f);
				isReconnecting = false;
			}

			WWW www = CreateConnection("GetServerTime");

			yield return www;

			// With handlePersistant false, a failed request does not set the Error state here.
			if (!HasError(www, "[GetServerTime]", false))
			{
				if (!string.IsNullOrEmpty(www.text))
				{
					double unixTime = www.text.Parse(0.0);

					// A parsed value of 0.0 is treated as no usable time and falls through to the
					// failure path.
					if (unixTime != 0.0)
					{
						TimeData.ServerTime = TimeData.UnixTimeStampToDateTime(unixTime);
						connectionType = ConnectionTypes.Connected;
						checkServerTime = false;
						Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
						// Clearing this lets the next resume start another server-time check; it
						// is cleared on success and on failure.
						onPauseCoroutine = null;
						yield break;
					}
				}
			}

			// A failed time check still marks the state Connected and frees the resume slot.
			connectionType = ConnectionTypes.Connected;
			onPauseCoroutine = null;

			break;
		}

		yield break;
	}

	public IEnumerator GetVersion()
	{
		if (!PersistantConnection) yield break;
		
		WWW www = CreateConnection("GetVersion", BuildProfile.Instance.GetVersionData());

		yield return www;

		if (!HasError(www, "[GetVersion]", false))
		{
			// Compares numerically: a local 1.2 and a server 1.3 give UpdateAvailable, and an
			// equal or lower server value gives Connected.
			float versionNumber = float.Parse(BuildProfile.Instance.VersionNumber);

			if (!string.IsNullOrEmpty(www.text))
			{
				connectionType = HandleData.StringToFloat(versionNumber, www.text) > versionNumber ? ConnectionTypes.UpdateAvailable : ConnectionTypes.Connected;
			}
			else
			{
				// An empty reply sets Error, while a failed request leaves the state unchanged
				// because handlePersistant is false.
				connectionType = ConnectionTypes.Error;
			}
		}
	}

	public IEnumerator ValidateConnection()
	{
		if (!PersistantConnection) yield break;
		
		WWW www = CreateConnection("ValidateConnection");

		yield return www;

		if (!HasError(www, "[ValidateConnection]"))
		{
			if (!string.IsNullOrEmpty(www.text))
			{
				Debug.Log(www.text);
			}
			else
			{
				connectionType = ConnectionTypes.Error;
			}
		}
	}

	public IEnumerator CanMakePurchase()
	{
		// Unlike the other requests, this one runs without the PersistantConnection check.
		WWW www = CreateConnection("CanMakePurchase");

		yield return www;

		if (!HasError(www, "[CanMakePurchase]"))
		{
			if (!string.IsNullOrEmpty(www.text))
			{
				// Any non-empty reply starts purchase setup; the reply's content is not read.
				Manager<InAppPurchaseManager>.Instance.InitializePurchase();
			}
			else
			{
				connectionType = ConnectionTypes.Error;
			}
		}
	}

	public IEnumerator RegisterInstallationWithParse(string deviceToken)
	{
		// Registration runs only on Android and iOS builds, after a 2 second wait, and only with a
		// logged-in user.
		if (BuildProfile.Instance.Platform != BuildProfile.BuildPlatform.Android && BuildProfile.Instance.Platform != BuildProfile.BuildPlatform.iOS)
		{
			yield break;
		}

		yield return new WaitForSeconds(2.0F);

		if (Manager<FacebookManager>.Instance.LoggedInUser == null)
		{
			yield break;
		}

		Debug.Log("DEVICE TOKEN REGISTERING: " + deviceToken);

		WWW www;
		string urlKey = "NotificationRegister";
		Dictionary<string, object> postData = new Dictionary<string, object>() {
			{ "deviceType", BuildProfile.Instance.Platform == BuildProfile.BuildPlatform.Android ? "android" : "ios" },
			{ "deviceToken", deviceToken },
			{ "deviceUUID", SystemInfo.deviceUniqueIdentifier },
			{ "facebookId", Manager<FacebookManager>.Instance.LoggedInUser.ProfileID },
			{ "username", Manager<FacebookManager>.Instance.LoggedInUser.DisplayName },
			{ "appVersion", BuildProfile.Instance.VersionNumber },
			{ "parseVersion", "1.4.3" }
		};
		
		www = CreateConnection(urlKey, postData);
		
		yield return www;

		if (!HasError(www, "[RegisterInstallation]"))
		{
			Debug.Log(www.text);
		}
	}

	public IEnumerator PublishNotification(NotificationManager.PushNotificationType pushType, string[] targets, string message)
	{
		// Targets are sent as one comma-separated string, so ["a","b"] becomes "a,b".
		string totalTargets = string.Join(",", targets);

		byte[] _byteMsg = System.Text.Encoding.UTF8.GetBytes(message);
		string _encodedMsg = System.Convert.ToBase64String(_byteMsg);
		// The message is UTF-8 encoded, then Base64 encoded, then URL-escaped; "hi" becomes "aGk="
		// before escaping, and the escaping turns the padding '=' into a percent code.
		message = WWW.EscapeURL(_encodedMsg);

		string urlKey = "NotificationPublish";
		Dictionary<string, object> postData = new Dictionary<string, object>() {
			{ "pushType", System.Enum.GetName(typeof(NotificationManager.PushNotificationType), pushType) },
			{ "targets", totalTargets },
			{ "message", message }
		};

		WWW www = CreateConnection(urlKey, postData);

		yield return www;

		if (!HasError(www, "[PublishNotification]"))
		{
			Debug.Log(www.text);
		}
	}
    
    public IEnumerator RegisterFBUser()
	{
        // Do not register unless FB is logged in
		if (!Manager<FacebookManager>.Instance.IsLoggedIn)
        {
            yield break;
        }

		string urlKey = "RegisterFBUser";
		Dictionary<string, object> postData = new Dictionary<string, object>() {
			{ "facebookID", Manager<FacebookManager>.Instance.LoggedInUser.ProfileID },
			{ "age", Manager<FacebookManager>.Instance.LoggedInUser.Age },
			{ "country", Manager<FacebookManager>.Instance.LoggedInUser.Country },
			{ "male", System.Convert.ToInt32(Manager<FacebookManager>.Instance.LoggedInUser.IsMale) },
            { "email", Manager<FacebookManager>.Instance.LoggedInUser.Email }
		};

		WWW www = CreateConnection(urlKey, postData);

		yield return www;

		if (!HasError(www, "[RegisterFBUser]"))
		{
			Debug.Log(www.text);
		}
	}

	protected override bool HasError(WWW www, string errorType = null, bool handlePersistant = true)
	{
    	if (!string.IsNullOrEmpty(www.error))
    	{
			// Only callers that leave handlePersistant true, in persistent builds, turn a failed
			// request into the Error state.
			if (handlePersistant && PersistantConnection)
			{
				connectionType = ConnectionTypes.Error;
			}
			
			if (!string.IsNullOrEmpty(errorType))
			{
        		Debug.LogError(string.Format("[HasError type={0}] {1}", errorType, www.error));
			}
    	}

    	return !string.IsNullOrEmpty(www.error);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Pause and resume are ignored until the game state reaches INGAME.
		if (Manager<GameManager>.Instance.CurrentGameState < GameManager.GameState.INGAME) return ;

		if (!pauseStatus)
		{
			if (PersistantConnection && onPauseCoroutine == null)
			{
				// A new server-time check starts only if no earlier one is still running.
				onPauseCoroutine = StartCoroutine(GetServerTime());
			}

			// IsPlaying only checks that some pooled object carries the "Music2" id, so the track
			// is started only when none does.
			if (!Manager<AudioManager>.Instance.IsPlaying("Music2"))
			{
				Manager<AudioManager>.Instance.Play("Music2");
			}
		}
		else
		{
			// Pausing always marks the state Disconnected, and the next resume then sets it again
			// through GetServerTime.
			connectionType = ConnectionTypes.Disconnected;
		}
	}
}
