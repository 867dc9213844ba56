/*
 * Connects the game to Facebook through the Facebook SDK. It initializes the SDK, logs the player
 * in one permission step at a time (read, then publish), loads the player's profile and friend
 * list, and polls pending app requests on a timer. Gift, speed-up and invite requests go through a
 * login-guarded dialog coroutine. The friends chosen and their pending received requests wait in
 * friendsBeingHandled and requestsBeingHandled until the dialog's callback decides whether those
 * requests are deleted on Facebook. Callbacks given to Login wait in static queues, and
 * SetData/GetData persist daily counters, gift state and sent invites.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using Prime31;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

public class FacebookManager : Manager<FacebookManager>
{
	#region Fields
	#region Main
	/// <summary>
	/// Only read through InviteEnabled; nothing in this class assigns it, so its value comes from
	/// serialized settings.
	/// </summary>
	[SerializeField]
	private bool inviteEnabled;

	/// <summary>
	/// When true, the Publish step of LoginRequest is skipped without asking OpenGraph to check the
	/// permission.
	/// </summary>
	[SerializeField]
	private bool hasPublishPermission;

	/// <summary>
	/// Matched against voucher IDs by RegisterRewardVoucher; if no voucher matches, HasLoginReward
	/// grants nothing.
	/// </summary>
	[SerializeField]
	private string registerRewardVoucherId;

	/// <summary>
	/// Set by OnLoggedIn when a login completes before GameManager reports the game ready; the
	/// reward popup is not shown in that case.
	/// </summary>
	private bool firstTimeLogin;
	/// <summary>
	/// Becomes true on the first read of HasLoginReward and is saved, so the registration reward is
	/// handed out at most once per save.
	/// </summary>
	private bool rewardReceived;

	/// <summary>
	/// Keyed by the invited friend's profile ID. Filled from successful invite dialogs and from the
	/// save; UpdateFriendsCallBack uses it to rebuild missing invite requests.
	/// </summary>
	private Dictionary<string, FBInvite> invites = new Dictionary<string, FBInvite>();
	/// <summary>
	/// Serialized form of invites: SetList replaces it with the loaded list, and GetList clears and
	/// refills it from invites on every save.
	/// </summary>
	private ArrayList invitesList = new ArrayList();

	/// <summary>
	/// Start-of-game gift; its target type, id and amount fill the request built by
	/// HandleStartOfGameRequest.
	/// </summary>
	[SerializeField]
	private FBGift sendGifts = new FBGift();

	/// <summary>
	/// Template whose target type, amount and id are copied into every FBInvite created from a
	/// successful invite dialog.
	/// </summary>
	[SerializeField]
	private FBGift inviteGifts = new FBGift();

    /// <summary>
    /// Picture URLs of the friends in the latest invite, in the order given to InviteRequest; entry
    /// i is paired with the i-th recipient in the dialog result.
    /// </summary>
    private string[] inviteIds;

    [SerializeField]
	private int numberOfNamesShown = 3;

    [SerializeField]
    private string facebookReadPermission;

    [SerializeField]
    private string facebookPostPermission;

    /// <summary>
    /// Set by Check before it calls Login, and polled until LoginCallback or a failed FB.Login in
    /// LoginRequest clears it.
    /// </summary>
    private bool waitingForLoginCallback;

    /// <summary>
    /// Local flag combined with FB.IsLoggedIn in IsLoggedIn; Logout clears it.
    /// </summary>
    private bool isLoggedIn;

    /// <summary>
    /// Message templates looked up by ID in GetMessage.
    /// </summary>
    [SerializeField]
	private List<FBMessage> fbMessages = new List<FBMessage>();

	/// <summary>
	/// Shared slot written by the screenshot helpers, both image callbacks, ShowSharePopup and the
	/// public setter; the share popup shows whatever it holds at that moment.
	/// </summary>
	private Texture2D lastScreenshot;

    /// <summary>
    /// Replaced as a whole on every successful friends callback, so references taken earlier keep
    /// the old list.
    /// </summary>
    private List<FBUser> friendsList = new List<FBUser>();

    private int receivedSpeedUpsToday;
	private int sentSpeedUpsToday;
	/// <summary>
	/// Grows by the number of friends in each ask. It is restored from the save only when the last
	/// load was today, so it starts at zero on a new day.
	/// </summary>
	private int askedSpeedUpsToday;

	/// <summary>
	/// Non-null while the polling loop runs. The loop only continues while this is set, so clearing
	/// it stops the loop after its current wait.
	/// </summary>
	private Coroutine handleAppRequests;

	private FBUser loggedInUser;
	/// <summary>
	/// Shared between a send method and its dialog callback; starting a second request before the
	/// first callback arrives overwrites both lists.
	/// </summary>
	private List<FBUser> friendsBeingHandled;
	private List<FBRequest> requestsBeingHandled;
	
	/// <summary>
	/// Loaded in Initialize before the Facebook check, so it is available even when Facebook is
	/// off.
	/// </summary>
	private Texture defaultProfilePicture;

    /// <summary>
    /// Set by the first successful friends callback and never cleared here; WaitForFriendsRetrieved
    /// polls it.
    /// </summary>
    private bool retrievedFriends;
    /// <summary>
    /// Raised while ShowSharePopup waits for a node picture; each image callback lowers it.
    /// </summary>
    private bool waitingForImageCallback;

    /// <summary>
    /// Graph API helper; callers switch its RequireAuth off around single calls that must go out
    /// without the auth check.
    /// </summary>
    [SerializeField]
    private OpenGraph _openGraph = new OpenGraph();

    /// <summary>
    /// Fixed user with an empty profile ID and not installed, exposed through RefundsUser.
    /// </summary>
    private FBUser refundsUser = new FBUser("Anna", string.Empty, false, null);

    [SerializeField]
    private string namespaceId = "castawayparadise";

    private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();
	#endregion
	#region Properties
    public FBGift SendGifts
	{
		get { return sendGifts; }
	}
	
	public FBGift InviteGifts
	{
		get { return inviteGifts; }
	}

	public Dictionary<string, FBInvite> Invites
	{
		get { return invites; }
	}

	public bool InviteEnabled
	{
		get { return inviteEnabled; }
	}
	
	public int NumberOfNamesShown
	{
		get { return numberOfNamesShown; }
	}

    public bool IsLoggedIn
    {
        // False whenever the build profile has Facebook off. Otherwise true if either the local
        // flag or the SDK reports a session. The setter only writes the local flag, so setting
        // false does not hide an SDK session.
        get { return BuildProfile.Instance.FacebookActive && (isLoggedIn || FB.IsLoggedIn); }
        set { isLoggedIn = value; }
    }

    public bool HasPublishPermission
	{
		get { return hasPublishPermission; }
		set { hasPublishPermission = value; }
	}

	public string RegisterRewardVoucherId
	{
		get { return registerRewardVoucherId; }
		set { registerRewardVoucherId = value; }
	}

	public Voucher RegisterRewardVoucher
	{
		// Searches the voucher list on every read and returns null when no ID matches.
		get { return Manager<VoucherManager>.Instance.Vouchers.Find(v => { return v.ID == registerRewardVoucherId; }); }
	}

	public bool FirstTimeLogin
	{
	    get { return firstTimeLogin; }
		set { firstTimeLogin = true; }
	}

	public bool RewardReceived
	{
		get { return rewardReceived; }
	}

	public string FacebookReadPermission
	{
    	get { return facebookReadPermission; }
        set { facebookReadPermission = value; }
    }

    public string FacebookPostPermission
    {
        get { return facebookPostPermission; }
        set { facebookPostPermission = value; }
    }

    public Texture2D LastScreenshot
	{
		get { return lastScreenshot; }
		set { lastScreenshot = value; }
	}

    public FBUser LoggedInUser
	{
		get { return loggedInUser; }
	}

	public List<FBUser> FriendList
	{
		get { return friendsList; }
	}

	public Texture DefaultProfilePicture
	{
		get { return defaultProfilePicture; }
	}

	public bool CanAskSpeedUps
	{
		// The counter grows by the number of friends per ask, so one ask to many friends can push
		// it past the limit; this only blocks the next ask.
		get { return askedSpeedUpsToday < Constants.MAX_SPEED_UPS_ASKED_PER_DAY; }
	}

	public bool HasFriends
	{
		get { 
            // Returns false when nobody is logged in, even if a friend list from an earlier
            // session is still held.
            if (!IsLoggedIn)
            { return false; }
            else
            { return ListExtensions.IsFilled(friendsList); }
        }
	}

    public OpenGraph OpenGraph
    {
        get { return _openGraph; }
    }

    public FBUser RefundsUser
    {
        get { return refundsUser; }
    }

    public string NamespaceId
    {
        get { return namespaceId; }
        set { namespaceId = value; }
    }
    #endregion
    #endregion

    #region General
    public override void Initialize()
	{
		// Gifts are initialized before the FacebookActive check, so their state is valid even when
		// Facebook is disabled.
		base.Initialize(); 
		sendGifts.Initialize();
		inviteGifts.Initialize();

        defaultProfilePicture = (Texture)Resources.Load("Textures/Misc/default", typeof(Texture));

        if (!BuildProfile.Instance.FacebookActive) { return; }

        // OnInitComplete runs once the SDK is ready; session probing and loading user data happen
        // there.
        FB.Init(OnInitComplete);

    }
    /// <summary>
    /// Ensures a login attempt has finished before the caller goes on. It can end without a login,
    /// so callers re-check IsLoggedIn after yielding on it.
    /// </summary>
    private IEnumerator Check()
    {
        if (IsLoggedIn) { yield break; }
        if (!BuildProfile.Instance.FacebookActive) { yield break; }

        if (!IsLoggedIn)
        {
            waitingForLoginCallback = true;
            Login(RequestPermissionType.All);
            // Polls until LoginCallback or a failed FB.Login clears the flag.
            while (waitingForLoginCallback) { yield return new WaitForSeconds(Time.deltaTime); }
        }
    }

    private IEnumerator HandleAppRequests()
    {
		// isFirstTick lets the first pass run before GetRequests has stored the handle in
		// handleAppRequests.
		bool isFirstTick = true;
        while (isFirstTick || handleAppRequests != null)
        {
			// After a logout, the loop ends at its next pass and clears the handle so GetRequests
			// can start a new loop later.
			if(!IsLoggedIn)
			{
				handleAppRequests = null;
				yield break;
			}

			// Each pass refreshes the friend list and the pending requests, then waits the
			// configured interval.
			UpdateFriends();
            HandleRequests();
            yield return new WaitForSeconds(Constants.FACEBOOK_REQUEST_INTERVAL);
			isFirstTick = false;
        }
    }

    public void ShowConnectPopup()
    {
        if (IsLoggedIn) { return; }
        Manager<MenuManager>.Instance.Set<Popup>("FacebookConnectPopup");
    }

    public void Login(RequestPermissionType permissionType, Action loggedInCallback = null, Action retrievedFriendsCallback = null)
	{
        // When Facebook is inactive the callbacks are not queued, so they never run.
        if (!BuildProfile.Instance.FacebookActive) { return; }

        // Callbacks go into static queues shared by every call; several logins started before one
        // completes all add to the same queues.
        if (loggedInCallback != null) { loggedActionQueue.Add(loggedInCallback); }
        if (retrievedFriendsCallback != null) { retrievedFriendsActionQueue.Add(retrievedFriendsCallback); }

		LoginRequest(permissionType);
    }

    /// <summary>
    /// LoginCallback runs and empties the first queue, UpdateFriendsCallBack runs and empties the
    /// second, and ClearActionQueue empties both when a login fails.
    /// </summary>
    private static List<Action> loggedActionQueue = new List<Action>();
    private static List<Action> retrievedFriendsActionQueue = new List<Action>();

    public void ClearActionQueue()
    {
        loggedActionQueue.Clear();
        retrievedFriendsActionQueue.Clear();
    }

    private void DelayedLoginRequest(RequestPermissionType permissionType)
    {
        // Continues the permission chain one second after a successful step.
        StartCoroutine(LoginRequestDelay(permissionType));
    }

    private IEnumerator LoginRequestDelay(RequestPermissionType permissionType) {
		yield return new WaitForSeconds(1);
        LoginRequest(permissionType);
    }

    /// <summary>
    /// https://developers.facebook.com/docs/facebook-login/permissions/v2.4
    /// </summary>
    /// <param name="permissionType"></param>
    private void LoginRequest(RequestPermissionType permissionType)
    {
        // Handles one permission flag per call, Read before Publish. It clears that flag and calls
        // itself again, directly or after the delay, with what is left. Example: All (3) clears
        // Read (1) and leaves 2, then clears Publish (2) and leaves None (0), which reaches
        // LoginCallback(null).
        if (permissionType.HasFlag(RequestPermissionType.Read))
        {
            Debug.Log("[" + permissionType + "] LoginRequest: Read");
            // The flag is cleared before the lambdas below capture permissionType, so they
            // continue with only the remaining flags.
            permissionType &= ~RequestPermissionType.Read;

            if(!FB.IsLoggedIn) {
                FB.Login(facebookReadPermission, (a) => {
                    if(FB.IsLoggedIn) {
                        DelayedLoginRequest(permissionType);
                    } else {
                        // A declined or failed login drops every queued callback, so none of them
                        // runs on a later successful login, and ends Check's wait.
                        ClearActionQueue();
                        waitingForLoginCallback = false;

                    }
                });
                Debug.Log("[" + permissionType + "] --- LogInWithReadPermissions");
            }
            else {
                Debug.Log("[" + permissionType + "] --- Already logged in with Read permissions");
                // Even with an existing session, the chain continues through the one-second delay.
                DelayedLoginRequest(permissionType);
            }
        }
        else if (permissionType.HasFlag(RequestPermissionType.Publish))
        {
            Debug.Log("LoginRequest: Publish");
            permissionType &= ~RequestPermissionType.Publish;

            if (!HasPublishPermission)
            {
                // OpenGraph decides which delegate runs. The first continues the chain; the second
                // asks FB.Login for facebookPostPermission and continues on success or clears the
                // queues on failure.
                OpenGraph.CheckPublishPermission(() => { Debug.Log("[" + permissionType + "] --- Already logged in with Publish permissions"); DelayedLoginRequest(permissionType); }, () => 
                {
                    FB.Login(facebookPostPermission, (a) => {
                        if (FB.IsLoggedIn) {
                            DelayedLoginRequest(permissionType);
                        } else {
                            ClearActionQueue();
                            waitingForLoginCallback = false;
                        }
                    });
                    
                    Debug.Log("[" + permissionType + "] --- LogInWithPublishPermissions");
                });
            }
            else
            {
                Debug.Log("[" + permissionType + "] --- Already have publish permission");
                // Publish is already known to be granted, so the next step runs at once, without
                // the delay.
                LoginRequest(permissionType);
            }
        }
        else if (permissionType == RequestPermissionType.None)
        {
            Debug.Log("LoginRequest: DONE");
            // Reached only once no flags remain; a null result is passed because no SDK result
            // belongs to the finished chain.
            LoginCallback(null);
        }
    }

    public static void LoginCallback(FBResult result)
    {
        Debug.Log("FBManager Logged in = " + Manager<FacebookManager>.Instance.IsLoggedIn + " --- FB Logged in = " + FB.IsLoggedIn);
        // Queued callbacks run only when a session exists. If not, they stay queued for a later
        // login, but the wait flag below is still cleared.
        if (Manager<FacebookManager>.Instance.IsLoggedIn)
        {
            Manager<FacebookManager>.Instance.OnLoggedIn();

            // list to hold called method info to avoid duplication;
            List<MethodInfo> methodInfos = new List<MethodInfo>();
            foreach(Action loggedAction in loggedActionQueue)
            {
                if(loggedAction == null)
                {
                    continue;
                }
                else
                {
                    // Each distinct MethodInfo runs once per pass. Two queued delegates for the
                    // same method, such as one lambda queued twice from the same code, run only
                    // once even with different captured values.
                    if(methodInfos.Contains(loggedAction.Method))
                    {
                        continue;
                    }
                    else
                    {
                        loggedAction();
                        methodInfos.Add(loggedAction.Method);
                    }
                }
            }

            loggedActionQueue.Clear();
        }

        // Always cleared so Check's polling loop ends whether or not the login succeeded.
        Manager<FacebookManager>.Instance.waitingForLoginCallback = false;
    }

    public void Logout()
	{
		//We do not logout from facebook with the button that exist at mailbox non
		if(BuildProfile.Instance.BuildVersion == Constants.BUILD_VERSION_NON && IsLoggedIn)
		{
			if(handleAppRequests != null)
        	{
        		StopCoroutine("HandleAppRequests");
        		handleAppRequests = null;
        	}
        	isLoggedIn = false;
		    FB.Logout();
		    // Reset so the next OnInitComplete runs its checks again instead of returning early.
		    InitCallbackCalled = false;
		}

	}

	public bool HasLoginReward
	{
		get
		{
			// Reading this property has side effects. The first read marks the reward received
			// whether or not a voucher exists, then grants the voucher and hands it to the popup.
			// Every later read returns false.
			if(rewardReceived) { return false; }
			rewardReceived = true;

			Voucher voucher = RegisterRewardVoucher;
			if(voucher != null)
			{
				voucher.HandleReward();
				Manager<MenuManager>.Instance.Get<VoucherRedeemedPopup>("VoucherRedeemedPopup").Voucher = voucher;
				return true;
			}
			return false;
		}
	}

    public void OnLoggedIn()
    {
		// Closes the connect popup first, so a login started from it leaves no popup open.
		if(Manager<MenuManager>.Instance.Get<Popup>("FacebookConnectPopup").Enabled)
		{
			Manager<MenuManager>.Instance.Get<Popup>("FacebookConnectPopup").Close();
		}

		// The reward is granted only once the game is ready; an earlier login sets firstTimeLogin
		// instead.
		if(Manager<GameManager>.Instance.GameIsReady)
		{
			if(HasLoginReward)
			{
				Manager<MenuManager>.Instance.Set<Popup>("VoucherRedeemedPopup");
			}
		}
		else
		{
			firstTimeLogin = true;
		}


        Manager<NotificationManager>.Instance.RegisterPushNotifications();

        LoadUserData();

        // Polling starts only when the game is ready; GetRequests does not start a second loop
        // while one is running.
        if(Manager<GameManager>.Instance.GameIsReady) 
        { 
            GetRequests(true, true);
        }
    }

    private void LoadUserData(bool fromInit = false)
    {
        // The flag is kept in a public field for other code to read; the two calls below issue
        // Graph requests whose callbacks fill loggedInUser and friendsList.
        loginCalledFromInit = fromInit;
        UpdateLoggedInUser();
        UpdateFriends();
    }

    public bool loginCalledFromInit = false;

    private void PostScreenshotCallback(FBResult result)
    {
        OpenGraph.HandleCallbackError("PostScreenshotCallback", result);
    }

    private bool InitCallbackCalled = false;
    public void OnInitComplete()
    {
        // avoid double-calling after log-out/in.
        if (InitCallbackCalled) { return; }
        
        // With a cached session, it first asks the Graph API for "me" to check that the session
        // still works.
        if (IsLoggedIn)
        {
            // RequireAuth is off only while the probe is issued and is switched back on right
            // after the callback is registered.
            OpenGraph.RequireAuth = false;
            OpenGraph.Get("me", (result) => {
                Debug.Log("Init: " + result.Text);

                Dictionary<string, object> readResults = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
                if (readResults != null && readResults.ContainsKey("error"))
                {
                    Dictionary<string, object> error = readResults["error"] as Dictionary<string, object>;
                    object type;
                    // Only an OAuthException error logs the SDK out. Any error hands control to
                    // StartGameTransition when that transition exists.
                    if(error != null && error.TryGetValue("type", out type) && (string)type == "OAuthException")
                    {
                        FB.Logout();

                    }
                    if (Manager<MenuManager>.Instance.Transitions.Exists("StartGameTransition"))
                    {
                        Manager<MenuManager>.Instance.Get<StartGameTransition>("StartGameTransition").HandleFacebookLogin();
                    }
                }
                else
                {
                    // A successful probe loads the profile and friends and registers push
                    // notifications, the same as a fresh login.
                    LoadUserData(true);
                    Manager<NotificationManager>.Instance.RegisterPushNotifications();
                }

            });
            OpenGraph.RequireAuth = true;
        }
        else
        {
            if (Manager<MenuManager>.Instance.Transitions.Exists("StartGameTransition"))
            {
                Manager<MenuManager>.Instance.Get<StartGameTransition>("StartGameTransition").HandleFacebookLogin();
            }
        }

        // Set after either branch, so later calls return at the top until Logout resets it.
        InitCallbackCalled = true;
    }

    public IEnumerator HandleWebplayer()
    {
        LoadUserData(true);
        // Waits frame by frame on the local flag only, not FB.IsLoggedIn; the loop ends only when
        // something sets IsLoggedIn to true.
        while(!isLoggedIn)
        {
            yield return 0;
        }
    }

	public void AskForSpeedUps()
	{
		// Ignored while the ask popup is already open; at the daily limit, a feedback message is
		// shown instead of the popup.
		if(Manager<MenuManager>.Instance.Get<Popup>("FacebookAskForSpeedUpsPopup").Enabled) { return; }

		if(!CanAskSpeedUps)
		{
			Manager<MenuManager>.Instance.Get<FeedbackMessage>("FeedbackMessage").UpdateMessage(FeedbackMessage.MessageTypes.SpeedUpsLimitReached);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
		}
		else
		{
			Manager<MenuManager>.Instance.Get<FacebookAskForSpeedUpsPopup>("FacebookAskForSpeedUpsPopup").UpdateInformation();
			Manager<MenuManager>.Instance.Set<Popup>("FacebookAskForSpeedUpsPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
		}
	}

	public void SendGift(Item item, GiftButton.Sources source)
	{
		Manager<MenuManager>.Instance.Get<FacebookSendGiftPopup>("FacebookSendGiftPopup").UpdateInformation(item, source);
		Manager<MenuManager>.Instance.Set<Popup>("FacebookSendGiftPopup");
	}
	#endregion



	#region Game Requests
	private List<string> HandleBaseRequest(List<FBUser> selectedFriends)
	{
        
		// Returns null for an empty selection; callers check the result with IsFilled before
		// sending.
		if(selectedFriends.IsEmpty()) { return null; }

		friendsBeingHandled = selectedFriends;
		requestsBeingHandled = new List<FBRequest>();
        
        List<string> toIds = new List<string>();

		// Moves each selected friend's pending received requests out of PendingRequests into
		// requestsBeingHandled, so the social UI stops showing them. They are deleted on Facebook
		// only when the send callback reports success.
		foreach(FBUser user in selectedFriends)
		{
			//Handle all pending requests from the selected friends
			List<FBRequest> requests = user.GetPendingReceivedRequests();
			foreach(FBRequest r in requests)
			{
				requestsBeingHandled.Add(r);
				user.PendingRequests.Remove(r);
			}

			// Profile IDs are returned in selection order, one per friend.
			toIds.Add(user.ProfileID);
		}
		
		UpdateSocialInterface();
        
        return toIds;
	}

    public void HandleStartOfGameRequest(List<FBUser> selectedFriends)
    {
        // The gift is marked sent and the game saved before the dialog result is known.
        sendGifts.IsSent = true;
        //If any pending requests is accepted we respond by sending an gift
        List<string> toIds = HandleBaseRequest(selectedFriends);

        if(toIds.IsFilled())
        {
            StartCoroutine(AppRequest(FBRequest.RequestTypes.Send, sendGifts.TargetObjectType, sendGifts.TargetId, sendGifts.TargetAmount, toIds.ToArray(), HandleBaseRequestSent));
        }

		HandleData.SaveGame();
    }

    public void HandleInviteFriendsRequest(List<FBUser> selectedFriends)
	{
		// Unlike the other send paths, no pending requests are moved here, and
		// requestsBeingHandled keeps whatever an earlier request left in it.
		friendsBeingHandled = selectedFriends;

		List<string> toIds = new List<string>();
        List<string> urlList = new List<string>();

		foreach(FBUser user in selectedFriends)
		{
			toIds.Add(user.ProfileID);
            urlList.Add(user.PictureUrl);
        }

		if(toIds.IsFilled())
        {
            StartCoroutine(InviteRequest(toIds.ToArray(), HandleInviteFriendsRequestSent, urlList.ToArray()));
        }

		HandleData.SaveGame();
	}

    public IEnumerator InviteRequest(string[] to = null, FacebookDelegate callback = null, string[] urls = null)
    {
        // Waits for a login attempt to finish, then gives up silently if there is still no
        // session.
        yield return StartCoroutine(Check());

        if (!IsLoggedIn) { yield break; }
        // Saved for HandleInviteFriendsRequestSent, which pairs these URLs by index with the
        // returned recipients.
        inviteIds = urls;
        string message = "Like Animal Crossing? Play Castaway Paradise! It's free!";
        FB.AppRequest(message, to, null, null, null, string.Empty, string.Empty, callback);
    }

    public void HandleInviteFriendsRequestSent(FBResult result)
	{
        Debug.Log("Invite Friend Request: " + result.Text);

        // facebook returns error responses with a 200 OK code so we have to check if that's the case
        if(!string.IsNullOrEmpty(result.Error) || Prime31.Json.decode(result.Text).ToHashtable().ContainsKey("error_code"))
        {
            Debug.LogError(string.Format("[HandleInviteFriendsRequestSentFailed] {0}", result.Error));
            return;
        }
        
        //Make sure that we really got a request
        if(!string.IsNullOrEmpty(result.Text) && !Prime31.Json.decode(result.Text).ToHashtable().ContainsKey("cancelled"))
		{
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);

			// The dialog's "to" list holds the recipients actually chosen; each one gets an
			// FBInvite built from inviteGifts and is stored under its ID.
			var returnParameters = Facebook.MiniJSON.Json.Deserialize(result.Text).ToHashtable();
			var toValue = returnParameters["to"] as List<object>;
			
			for(int i = 0; i < toValue.Count; i++)
			{
				string toId = toValue[i].ToString();
				invites.Set(toId, new FBInvite(toId, inviteGifts.TargetObjectType, inviteGifts.TargetAmount, inviteGifts.TargetId, inviteIds[i]));
			}

			// Refreshes the invite list only when its popup is open, so the just-invited friends
			// show their new state.
			if(Manager<MenuManager>.Instance.Get<Popup>("FacebookInviteFriendsPopup").Enabled)
			{
				Manager<MenuManager>.Instance.Get<FacebookInviteFriendsPopup>("FacebookInviteFriendsPopup").UpdateFriends();
			}

			HandleData.SaveGame();
		}
    
        requestsBeingHandled.HandleAction(r => { DeleteRequest(r); });
	}

    public void HandleSendItemRequest(List<FBUser> selectedFriends, string itemId)
	{
		List<string> toIds = HandleBaseRequest(selectedFriends);
        if(toIds.IsFilled())
        {
            StartCoroutine(AppRequest(FBRequest.RequestTypes.Send, FBRequest.ObjectTypes.Item, itemId, 1, toIds.ToArray(), HandleSendItemRequestSent));
        }
	}

    public void HandleSendSpeedUpsRequest(List<FBUser> selectedFriends)
	{
		List<string> toIds = HandleBaseRequest(selectedFriends);
        if(toIds.IsFilled())
        {
            StartCoroutine(AppRequest(FBRequest.RequestTypes.Send, FBRequest.ObjectTypes.SpeedUp, string.Empty, 1, toIds.ToArray(), HandleBaseRequestSent));
        }
	}

    /// <summary>
    /// Whether a request dialog's answer is an error, empty or cancelled, so that nothing was sent.
    /// </summary>
    private static bool NothingSent(FBResult result)
    {
        // The error check comes first, so a failed call with empty text never reaches the JSON
        // decode.
        return !string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.Text) || Prime31.Json.decode(result.Text).ToHashtable().ContainsKey("cancelled");
    }

    public void HandleBaseRequestSent(FBResult result)
    {
        // A cancelled dialog sent nothing, so the friends' requests are not deleted.
        if (NothingSent(result))
        {
            Debug.LogError(string.Format("[HandlePendingReceivedRequestCallBackFailed] {0}", result.Error));
            return;
        }

        // On success, each request moved by HandleBaseRequest is deleted on Facebook without a
        // callback.
        requestsBeingHandled.HandleAction(r => { DeleteRequest(r); });
    }

    public void HandleSendItemRequestSent(FBResult result)
	{
		//Make sure that we did not get an error or cancelled
		if(NothingSent(result))
		{
			Manager<MenuManager>.Instance.Get<FeedbackMessage>("FeedbackMessage").UpdateMessage(FeedbackMessage.MessageTypes.SendGiftFailed);
			Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);

			Debug.LogError(string.Format("[HandleItemSentFailed] {0}", result.Error));
			return;
		}

		Manager<MenuManager>.Instance.Get<FeedbackMessage>("FeedbackMessage").UpdateMessage(FeedbackMessage.MessageTypes.SendGiftSuccessful);
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);

		// On success the item is removed from the gift popup, and the previous popup is shown
		// again and then forgotten.
		Manager<MenuManager>.Instance.Get<FacebookSendGiftPopup>("FacebookSendGiftPopup").RemoveItem();
		if(Manager<MenuManager>.Instance.Popups.Previous != null) 
		{ 
			Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(),MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show);
			Manager<MenuManager>.Instance.Popups.Previous = null;
		}
        
        requestsBeingHandled.HandleAction(r => { DeleteRequest(r); });
    }

    public void DeleteRequest(FBRequest request, bool updateRequests = false)
    {
        // Invite requests exist only locally, built from invites, so they are removed from that
        // dictionary by FromID and no Graph call is made.
        switch (request.RequestType)
        {
            case FBRequest.RequestTypes.Invite:
                invites.Remove(request.FromID);
                return;
        }

        // Other requests get a Graph DELETE; with updateRequests set, DeleteRequestsCallBack
        // fetches the requests again afterwards.
        if (!updateRequests)
        {
            DeleteRequest(request.ID, (FacebookDelegate)null);
        }
        else
        {
            DeleteRequest(request.ID, DeleteRequestsCallBack);
        }
    }

    public void DeleteRequest(string id, FacebookDelegate callback = null)
    {
        if (callback == null)
        {
            // Both branches send the same DELETE and differ only in the callback passed.
            FB.API(id, Facebook.HttpMethod.DELETE, null);
        }
        else
        {
            FB.API(id, Facebook.HttpMethod.DELETE, callback);
        }
    }
    
	public void DeleteRequestsCallBack(FBResult result)
	{
		// On success it fetches the request list again so the social interface reflects the
		// deletion.
		if(result.Error != null)
		{
			Debug.LogError("[DeleteRequestsCallback] " + result.Error);
			return;
		}
		HandleRequests();
	}

	public IEnumerator AppRequest(FBRequest.RequestTypes requestType, FBRequest.ObjectTypes requestObjectType, string item = "", int amount = 1, string[] to = null, FacebookDelegate callback = null)
    {
        // Waits for a login attempt to finish and stops if there is still no session, so the
        // dialog never opens logged out.
        yield return StartCoroutine(Check());
        
		if(!IsLoggedIn) { yield break; }
			
		string message = string.Empty;

		Dictionary<string, string> data = new Dictionary<string, string>();
		// Enum values are stored as integer strings, and the item key is left out when item is
		// empty. The SDK carries this JSON as the request's data.
		data.Add("requestType", ((int)requestType).ToString() );
		data.Add("requestObjectType", ((int)requestObjectType).ToString() );
		
		if(!string.IsNullOrEmpty(item)) 
        {
			data.Add("item", item); 
        }

		data.Add("amount", amount.ToString());
        
       

		// Combinations not listed keep an empty message, for example Ask with anything other than
		// SpeedUp. Example: Send, Pearls, amount 2 gives "Have 2 pearl(s)!".
		switch(requestType)
		{
			case FBRequest.RequestTypes.Ask:
				switch(requestObjectType)
				{
					case FBRequest.ObjectTypes.SpeedUp:
						message = "Help me out by sending me a speed up";
						break;
				}
				break;
		
			case FBRequest.RequestTypes.Send:
				switch(requestObjectType)
				{
					case FBRequest.ObjectTypes.SpeedUp:
						message = string.Format("Have {0} speed up(s)!", amount);
						break;
					case FBRequest.ObjectTypes.Pearls:
						message = string.Format("Have {0} pearl(s)!", amount);
						break;
					case FBRequest.ObjectTypes.Gems:
						message = string.Format("Have {0} gem(s)!", amount);
						break;
					case FBRequest.ObjectTypes.Item:
						// The item ID must exist in the item system's objects, or the lookup fails
						// before the dialog opens.
						message = string.Format("Here, take one {0}!", Manager<GameManager>.Instance.ItemSystem.Resources.Objects[item].Component.LocalizedDisplayName);
						break;
				}
				break;


		}
		
		string data_as_string = Facebook.MiniJSON.Json.Serialize(data);
		
		// Draw up a dialog box to prompt the user to send a request
		FB.AppRequest(message, to, null, null, null, data_as_string, string.Empty, callback);
	}

	public string GetMessage(string id, params object[] objects)
	{
		FBMessage message = fbMessages.Find(m => { return m.ID == id; });
		// Returns an empty string when no template has this ID; objects fill the template's format
		// placeholders.
		return message != null ? string.Format(message.LocalizedMessage, objects) : string.Empty;
	}

	public void GetInvitableFriends(FacebookDelegate callback)
	{
		FB.API("/v2.4/me/invitable_friends",Facebook.HttpMethod.GET,callback,null);
	}

    public void GetRequests(bool continuesly = true, bool checkLoggedIn = false)
    {
        // When continuesly is true and a loop is already running, nothing happens, not even a
        // single fetch.
        if (continuesly && handleAppRequests == null)
        {
            if (!checkLoggedIn || IsLoggedIn)
            {
                // The loop's first pass runs inside StartCoroutine; when nobody is logged in it
                // has already ended the loop, and the field must stay null for the next login.
                Coroutine loop = StartCoroutine("HandleAppRequests");
                if (IsLoggedIn) { handleAppRequests = loop; }
            }
        }
        else if (!checkLoggedIn || IsLoggedIn)
        {
            HandleRequests();
        }
    }

    public void HandleRequests()
	{
		// GetRequestsCallback handles the result.
		FB.API("/v2.4/me/apprequests",Facebook.HttpMethod.GET,GetRequestsCallback);
	}

	public void GetRequestsCallback(FBResult result)
	{
		if(result.Error != null)
		{
			Debug.LogError("[GetRequestsCallback] " + result.Error);
			return;
		}

		// The social interface is refreshed only when ReadRequests returns a non-empty result.
		if(result.ReadRequests().IsFilled())
		{
			UpdateSocialInterface();
		}
	}

	#endregion

	#region Screenshot Post
    public IEnumerator MakeScreenshot()
    {
        // Waits for the end of the frame so rendering is complete before ReadPixels reads the
        // screen.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        // Captures the whole screen as RGB24 without mipmaps; Apply uploads the pixels before the
        // texture is used.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        
        lastScreenshot = tex;
        yield return true;
    }

    public IEnumerator ShowSharePopup(OpenGraph.GraphAction graphAction, string objectId, ScreenshotType createScreenshot, Popup closePopup, Texture2D screenshot = null)
    {
        // When Facebook is off or the intro tutorial runs, only the given popup is closed and
        // nothing is shared.
        if (!BuildProfile.Instance.FacebookActive)
        {
            if (closePopup != null) { closePopup.Close(); }
            yield break; 
        }

        if (Manager<TutorialManager>.Instance.IntroTutorial)
        {
            if (closePopup != null) { closePopup.Close(); }
            yield break;
        }

        // AssignScreenshot uses the passed texture as is, while TakeScreenshot reuses a passed
        // texture or captures the screen.
        if (createScreenshot == ScreenshotType.AssignScreenshot)
        {
            lastScreenshot = screenshot;
        }

        if (createScreenshot == ScreenshotType.TakeScreenshot)
        {
            yield return StartCoroutine(GetScreenshot());
        }

        // The popup closes only after any screenshot capture has finished.
        if (closePopup != null) { closePopup.Close(); }

        // An unknown objectId ends the coroutine after logging, without showing the share popup.
        OpenGraphData graphData = OpenGraph.FindGraphDataById(objectId);
        
        if (graphData == null)
        {
            Debug.LogError(string.Format("OpenGraph Object with id [{0}] not found.", objectId));
            yield break;
        }

        if (createScreenshot == ScreenshotType.GetScreenshotFromObjectId)
        {
            waitingForImageCallback = true;
            OpenGraph.RequireAuth = false;
            //We can use the regular picture url https://graph.facebook.com/USER_ID/picture 
            //or add redirect=false to get the pic url in a json 
            //or redirect=true to get the picture as the result of the api call
            string url = graphData.NodeId + "/picture?redirect=true&type=normal";
            // The picture request goes out with RequireAuth off, and the loop below waits until an
            // image callback clears the flag.
            OpenGraph.Get(url, GetGraphImageCallback);
            OpenGraph.RequireAuth = true;

            while (waitingForImageCallback)
            {
                yield return null;
            }
        }

        // A picture is passed unless the type is Nothing; the last argument is true only for taken
        // or assigned screenshots.
        Manager<MenuManager>.Instance.Get<ShareMessagePopup>("ShareMessagePopup").UpdateInformation(graphAction, graphData, createScreenshot != ScreenshotType.Nothing ? lastScreenshot : null, createScreenshot == ScreenshotType.TakeScreenshot || createScreenshot == ScreenshotType.AssignScreenshot);
        Manager<MenuManager>.Instance.Set<Popup>("ShareMessagePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable);
    }

    /// <summary>
    /// Both overloads clear waitingForImageCallback, which ends ShowSharePopup's wait loop.
    /// </summary>
    private void GetGraphImageCallback(Texture2D obj)
    {
        lastScreenshot = obj;
        waitingForImageCallback = false;
    }

    private void GetGraphImageCallback(FBResult result)
    {
        // A true result from HandleCallbackError is treated as an error and leaves lastScreenshot
        // null.
        if(!OpenGraph.HandleCallbackError("GetGraphImageCallback", result))
        {
            lastScreenshot = result.Texture;
        }
        else
        {
            lastScreenshot = null;
        }
        waitingForImageCallback = false;
    }

    private IEnumerator DownloadImage(string url)
    {
        // Downloads the picture at the URL, stores its texture, and clears the wait flag once the
        // download finishes.
        WWW www = new WWW(url);
        yield return www;
        lastScreenshot = www.texture;
        waitingForImageCallback = false;
    }

    public IEnumerator GetScreenshot(Texture2D screenshot = null)
    {
        // The given texture is used when present; a null texture triggers a full screen capture.
        lastScreenshot = screenshot;
        if (lastScreenshot == null)
        {
            yield return StartCoroutine(MakeScreenshot());
        }
    }
	#endregion
	
	#region Friends
	private void UpdateLoggedInUser()
	{
        // UpdateLoggedInUserCallBack receives the profile fields.
        FB.API("/v2.4/me/?fields=id,name,email,birthday,gender,locale,picture", Facebook.HttpMethod.GET, UpdateLoggedInUserCallBack);
	}
	
	public void UpdateLoggedInUserCallBack(FBResult result)
	{
        if (result.Error != null)
		{
			// On error nothing changes, and no registration runs.
			return;
		}
		
		loggedInUser = result.ReadUser();
        // Registration with both managers starts only after loggedInUser has been replaced with
        // the parsed profile.
        StartCoroutine(Manager<ConnectionManager>.Instance.RegisterFBUser()); //We register your player to parse with facebook id etc
        StartCoroutine(Manager<ParseManager>.Instance.RegisterUser(loggedInUser));
    }

    private void UpdateFriends()
    {
        FB.API("/v2.4/me/friends?fields=id,name,installed", Facebook.HttpMethod.GET, UpdateFriendsCallBack);
	}
	
	public void UpdateFriendsCallBack(FBResult result)
	{
		if(result.Error != null)
		{
			// On error the friend list and the queued friend callbacks are both kept.
			return;
		}

        friendsList = result.ReadFriends();

		//Update the friend already invited to this game, in case they have cleared their cookies
		foreach(FBUser u in friendsList)
		{
			if(invites.ContainsKey(u.ProfileID))
			{
				// A friend found in invites without an invite request gets one rebuilt from the
				// stored FBInvite, and the social interface is refreshed.
				FBRequest request = u.PendingRequests.Find(r => r.RequestType == FBRequest.RequestTypes.Invite);

				if(request == null)
				{
					u.PendingRequests.Add(invites[u.ProfileID].CreateRequest(u));
					UpdateSocialInterface();
				}
			}
		}

		//Handle callbacks
		foreach(var a in retrievedFriendsActionQueue)
		{
			if(a != null)
			{
				a();
			}
		}

		retrievedFriendsActionQueue.Clear();
		retrievedFriends = true;
	}

	public List<FBUser> GetFriends(FindFriendsType findType)
	{
		// All returns the live list itself, while the other cases return filtered copies. An
		// unhandled value returns null.
		switch(findType)
		{
			case FindFriendsType.All:
				return friendsList;
			
			case FindFriendsType.Installed:
				return friendsList.FindAll(u => u.Installed);
	
            case FindFriendsType.NotInstalled:
				return friendsList.FindAll(u => !u.Installed);

            case FindFriendsType.HasPendingAskRequest:
                return friendsList.FindAll(u => u.HasRequest());

            case FindFriendsType.HasPendingSendRequest:
                return friendsList.FindAll(u => u.HasGift());
		}
		
		return null;
	}
		
	public enum FindFriendsType
	{
		All,
		Installed,
        NotInstalled,
        HasPendingAskRequest,   //People needing speedups from us
        HasPendingSendRequest   //People giving us speedups
    }

	/// <summary>
	/// Does not check CanAskSpeedUps and moves no pending requests; the daily limit is enforced by
	/// the other AskForSpeedUps overload.
	/// </summary>
	public void AskForSpeedUps(List<FBUser> selectedFriends)
	{
		//Return if no friends have been selected
		if(selectedFriends.IsEmpty()) { return; }
		
		friendsBeingHandled = selectedFriends;
		//Ask the clicked friend for a speed up
		
		//Create array with the selected friends id
		List<string> toIds = new List<string>();
		foreach(FBUser user in selectedFriends)
		{
			toIds.Add(user.ProfileID);
		}

		StartCoroutine(AppRequest(FBRequest.RequestTypes.Ask, FBRequest.ObjectTypes.SpeedUp, string.Empty, 1, toIds.ToArray(), AskForSpeedUpsCallback));
	}

	public void AskForSpeedUpsCallback(FBResult result)
	{
		// Only result.Error is checked, so any call without an error adds the full number of
		// friends asked to the daily counter.
		if(result.Error != null)
		{
			Debug.LogError("[AskForSpeedUpsCallback] " + result.Error);
			return;
		}
			
		askedSpeedUpsToday += friendsBeingHandled.Count;
	}
	#endregion

	#region Save System
	protected override void SetData()
	{
		// Daily values are restored only when the last load was today. Example: a save from an
		// earlier day with AskedSpeedUpsToday 4 leaves the counter at 0.
		if(TimeData.IsToday(HandleData.LastLoadDate))
		{
			askedSpeedUpsToday = HandleData.StringToInt(0, saveData.Get("AskedSpeedUpsToday"));

			// GetData writes StartOfGameGift only while the gift is unsent and StartOfGameGiftSent
			// only once it is sent, so either key marks today's gift state.
			if(saveData.ContainsKey("StartOfGameGift") || saveData.ContainsKey("StartOfGameGiftSent"))
			{
				sendGifts.IsSent = HandleData.StringToBool(false, saveData.Get("StartOfGameGiftSent"));
				if(!sendGifts.IsSent)
				{
					sendGifts.Initialize(saveData.GetHashtable("StartOfGameGift"));
				}
			}

			if(saveData.ContainsKey("InviteFriendsGift"))
			{
				inviteGifts.Initialize(saveData.GetHashtable("InviteFriendsGift"));
			}
		}

		// The reward flag and sent invites load on every day.
		rewardReceived = HandleData.StringToBool(false, saveData.Get("RewardReceived"));
		SetList(saveData.GetArrayList("InvitesSent"));
	}

	private void SetList(ArrayList invitesList)
	{
		this.invitesList = invitesList;
	
		// Each loaded entry becomes an FBInvite stored under its UserId, added on top of any
		// invites already in the dictionary.
		foreach(var invite in invitesList)
        {
			FBInvite fbInvite = new FBInvite(invite.ToHashtable());
			invites.Set(fbInvite.UserId, fbInvite);
		}
	}

	public override void GetData(Hashtable data)
	{
		// SetIf writes a key only when its condition holds, so an absent key reads back as the
		// default in SetData; a zero counter is simply not stored.
		saveData.SetIf("AskedSpeedUpsToday", askedSpeedUpsToday, askedSpeedUpsToday > 0);
		saveData.SetIf("RewardReceived", rewardReceived, rewardReceived);
		saveData.SetIf("StartOfGameGiftSent", sendGifts.IsSent, sendGifts.IsSent);
		saveData.SetIf("StartOfGameGift", sendGifts.GetData(), !sendGifts.IsSent);
		
		// Written every time, unlike the start-of-game gift, which is stored only while unsent.
		saveData.Set("InviteFriendsGift", inviteGifts.GetData());
     
		saveData.Set("InvitesSent", GetList());

		base.GetData(data);
	}

	private ArrayList GetList() 
	{
		// Rebuilds the shared invitesList from invites, so the saved list always mirrors the
		// dictionary.
		invitesList.Clear();
	
		foreach(FBInvite invite in invites.Values)
		{
			invitesList.Add(invite.GetData());
		}
	
		return invitesList;
	}
	#endregion

	#region Other
	public void UpdateSocialInterface()
	{
		// Passes friends needing speed-ups from us and friends sending to us, both filtered from
		// the current friend list.
		Manager<MenuManager>.Instance.InGameMenu.UpdateSocial(GetFriends(FindFriendsType.HasPendingAskRequest), GetFriends(FindFriendsType.HasPendingSendRequest));
	}
	#endregion

    /// <summary>
    /// Bit flags peeled off one at a time by LoginRequest; All equals Read | Publish (1 | 2 = 3).
    /// </summary>
    [Flags]
    public enum RequestPermissionType
    {
        None = 0,
        Read = 1,
        Publish = 2,
        All = 3

    }

    /// <summary>
    /// Chooses how ShowSharePopup fills lastScreenshot before opening the share popup.
    /// </summary>
    public enum ScreenshotType
    {
        Nothing = 0,
        TakeScreenshot = 1,
        GetScreenshotFromObjectId = 2,
        AssignScreenshot = 3
    }

    /// <summary>
    /// For the case when we want to wait for the friends callback comes back before we continue
    /// </summary>
    /// <returns></returns>
    public IEnumerator WaitForFriendsRetrieved()
    {
        // Waits at most about 0.3 seconds of frame time and returns even if no friend list has
        // arrived. Since retrievedFriends is never cleared, it returns at once after the first
        // load.
        float waitTime = 0.3f;

        while(waitTime > 0)
        {
            waitTime -= Time.deltaTime;
            if(!retrievedFriends) { yield return null; }
            else { break; }
        }
    }
}
