/*
 * Keeps a player's save game in step between local storage and a Parse backend. RegisterUser
 * upserts a Player row and starts DownloadCloudSave, whose result CheckCloudSave uses to sync
 * automatically, open a choice popup through ManualSync, or set a flag asking for a manual choice.
 * Parse task continuations are pushed through the static Dispatch queue and run in Update, one per
 * frame. CompareFile keeps whichever of the local and cloud JSON has the later Date, and
 * SyncSaveGame uploads local changes once AllowParseSync has run, then waits out a cooldown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using Prime31;

public class ParseManager : Manager<ParseManager>
{
	public const string ParseVersion = "1.4.3";
	
	
	public string			    ApplicationID;
	public string				DotnetKey;		
	/// <summary>
	/// Set in RegisterUser from the Facebook manager's logged-in user; MyInfo and the save queries
	/// read its ProfileID, so they need RegisterUser to have run first.
	/// </summary>
	private FBUser					me;
	/// <summary>
	/// Filled by DownloadCloudSave; stays null when the query finds nothing or fails.
	/// </summary>
	ParseObject cloudData = null;
	public Dictionary<string, ParseObject> ParseObjects;
	private bool dataChanged;
	private bool uploadingData;
	private bool waitForSyncInterval;
	private bool isCloudDataDownloaded;
	private bool savingAllowed;
	/// <summary>
	/// Seconds that WaitForSaveTimer blocks further uploads after a successful one.
	/// </summary>
	private float minimalSaveInterval = 10f;
	/// <summary>
	/// Task continuations are not guaranteed to run on Unity's main thread, so results are queued
	/// here and run later from Update.
	/// </summary>
	private static Queue<Action> dispatchQueue = new Queue<Action>();
	public enum Time
	{
		Day,
		Week,
		Month
	}
	/// <summary>
	/// Day gives midnight today, Week gives the current moment minus 7 days with the time of day
	/// kept, Month gives midnight on the first of this month. For example, at 15:30 Week returns
	/// 15:30 seven days ago, while Day returns 00:00 today.
	/// </summary>
	public DateTime DateFrom(Time time)
	{
		var today = DateTime.Now;
		switch(time)
		{
		case Time.Day:
			return new DateTime(today.Year, today.Month, today.Day);
		case Time.Week:
			return today.AddDays(-7);
		case Time.Month:
			return new DateTime(today.Year, today.Month, 1);
		default:
			return today;
		}
	}

	
	public bool DataChanged{
		get{ return dataChanged; }
		set { dataChanged = value; }
	}
	
	public bool IsCloudDataDownloaded{
		get { return isCloudDataDownloaded; }
	}
	
	/// <summary>
	/// Builds the payload for the save class: the player's profileId, the store platform and the
	/// raw local save JSON under "data", which CompareFile reads back.
	/// </summary>
	private Dictionary<string,object> MyInfo(){
        Dictionary<string,object> MyInfo = new Dictionary<string,object>();
		MyInfo.Add("profileId", me.ProfileID);
		MyInfo.Add("platform", BuildProfile.Instance.StoreVersion.ToString());
		MyInfo.Add("data", HandleData.GetString(HandleData.ActiveSaveId));
        return MyInfo;
    }
	
	/// <summary>
	/// The flag is stored as an int, so any nonzero value counts as true; a missing key counts as
	/// false.
	/// </summary>
	public bool NeedsManualSync(){
		return HandleData.HasKey("NeedsManualSync") && Convert.ToBoolean(HandleData.GetInt("NeedsManualSync"));
	}
	
	public bool SyncedOnce(){
		return HandleData.HasKey("SyncedOnce") && Convert.ToBoolean(HandleData.GetInt("SyncedOnce"));
	}
	
	public override void Initialize(){
		base.Initialize();
	}
	
	/// <summary>
	/// Registers the user when any other user login for the first time.
	/// </summary>
	public IEnumerator RegisterUser(FBUser user){
		// Waits one frame before reading the logged-in user; note that me comes from the Facebook
		// manager, not from the user argument.
		yield return null;
		me = Manager<FacebookManager>.Instance.LoggedInUser;
		string objectName = "Player";
		ParseQuery<ParseObject> objectToUpdate = new ParseQuery<ParseObject>(objectName).WhereEqualTo("profileId", user.ProfileID);
		Dictionary<string, object> newInfo = new Dictionary<string, object>();
		newInfo.Add ("profileId", user.ProfileID);
		newInfo.Add("name", user.DisplayName);
		newInfo.Add("age", user.Age);
		newInfo.Add("country", user.Country);
		newInfo.Add("male", Convert.ToInt32(user.IsMale));
		newInfo.Add("email", user.Email);
		// Comparer always returns true, so an existing Player row with this profileId is always
		// overwritten with newInfo.
		FindAndUpdate(objectName, objectToUpdate, newInfo, Comparer);
		DownloadCloudSave();
	}

	bool Comparer(ParseObject parseObject, Dictionary<string,object> dictionary){
		return true;
	}
	
	public void Save(string objectName, Dictionary<string, object> info, System.Action callback){
		ParseObject newParseObject = new ParseObject(objectName);
		Save(newParseObject, info, callback);
	}
	
	/// <summary>
	/// Copies each info entry onto the object, replacing existing keys, then saves asynchronously.
	/// A null object returns at once, and the callback is then never called.
	/// </summary>
	private void Save(ParseObject pObject, Dictionary<string, object> info, System.Action callback){
		if(pObject == null){
			return;
		}
		if(info != null){
			foreach(KeyValuePair<string, object> kvp in info){
				if(pObject.ContainsKey(kvp.Key)){
					pObject[kvp.Key] = kvp.Value;					
				}
				else{
					pObject.Add(kvp.Key, kvp.Value);
					
				}
			}
		}
			
			
		Task savingTask = pObject.SaveAsync();
		if(callback != null && savingTask != null){
			savingTask.ContinueWith((task)=>{
				Dispatch(callback);
			});
		}
				
	}
	
	/// <summary>
	/// Upsert: if the query finds an object and comparer is null or accepts it, that object is
	/// updated; if comparer rejects it, nothing is saved but the callback still runs; if nothing is
	/// found, a new object of class objectName is created.
	/// </summary>
	public void FindAndUpdate(string objectName, ParseQuery<ParseObject> objectToUpdate, Dictionary<string, object> newInfo, Func<ParseObject, Dictionary<string, object>, bool> comparer, System.Action callback = null){
		FindAsync(objectToUpdate, (result)=>{
			if(result != null){
				if(comparer != null && comparer(result, newInfo) || comparer == null){
					Save(result, newInfo, callback);	
				}
				else{
					Dispatch(callback);
				}
			}
			else{
				Save(objectName, newInfo, callback);
			}
		});
	}
	
	
	public delegate void FindAsyncResult<T>(IEnumerable<T> result) where T : ParseObject;
	
	
	public void FindAsync(ParseQuery<ParseObject> _query, FindAsyncResult<ParseObject> result){
		var query = _query;
		Task<IEnumerable<ParseObject>> task = query.FindAsync();
		task.ContinueWith(r=>{
			// A faulted query reports null rather than an exception, so callers treat failure the
			// same as no result.
			Dispatch(()=>result(r.Exception != null ? null : r.Result));
		});
	}

	public delegate void FirstAsyncResult<in T>(T result) where T : ParseObject;
	
	
	public void FindAsync(ParseQuery<ParseObject> _query, FirstAsyncResult<ParseObject> result){
		var query = _query;
		Task<ParseObject> task = query.FirstAsync();
		task.ContinueWith(r=>{
			 Dispatch(()=>result(r.Exception != null ? null : r.Result));
		});
	}
	
	/// <summary>
	/// Runs at most one queued action per frame, so a backlog of N results takes N frames to drain.
	/// </summary>
	private void Update ()
	{
		if(dispatchQueue.Count > 0)
		{
			var action = dispatchQueue.Dequeue();
			if (action != null)
				action();
		}
	}
	
	public static void Dispatch(Action action)
	{
		dispatchQueue.Enqueue(action);
	}
	
	public void DownloadCloudSave(){
		Log("DownloadCloudSave");
		var query = new ParseQuery<ParseObject>(HandleData.ActiveSaveId).WhereEqualTo("profileId", me.ProfileID);
		FindAsync(query, (result)=>{
			// Marked downloaded even when the result is null, which lets ManualSync stop waiting.
			isCloudDataDownloaded = true;
			cloudData = result;
			CheckCloudSave();	
		});
	}
	
	private void CheckCloudSave(){
		Log ("CheckCloudSave");
		var loginCalledFromInit = Manager<FacebookManager>.Instance.loginCalledFromInit;
		// No cloud save: Synchronize re-queries and merges, then automatic uploads are enabled.
		if(cloudData == null){
			Log("No cloud save");
			Synchronize(true);
			AllowParseSync();
			return;
		}
		
		if(Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME && !loginCalledFromInit){
			StartCoroutine(ManualSync());
		}else{
			Log("Not ingame yet");
			// Syncs silently only when the login came from startup, no manual choice is pending
			// and a sync has happened before; otherwise the flag set below defers the choice to
			// the player.
			if(loginCalledFromInit && !NeedsManualSync() && SyncedOnce()){
				Log("Sync as normal");
				Log ("This login is from init so the player already logged in on fb and expects to continue with the save game");
				Synchronize(true);
				AllowParseSync();
			}else{
				Log("Not from init");
				HandleData.SetInt("NeedsManualSync", 1);
			}
		}
		

	}
	
	public IEnumerator ManualSync(){
		HandleData.SetInt("NeedsManualSync", 1);
		Log ("ManualSync");
		#region wait for cloud data download
		// Shows a please-wait message and polls each frame until DownloadCloudSave's callback has
		// set isCloudDataDownloaded.
		if(!isCloudDataDownloaded){
			Log("wait for cloud data to download");
			((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).UpdateMessage(ProgressMessage.MessageTypes.PleaseWait);
			Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);

			while(!isCloudDataDownloaded){ //wait for cloud data to be downloaded
				yield return null;
			}
			((ProgressMessage)Manager<MenuManager>.Instance.Get<Message>("ProgressMessage")).Close();
		}
		#endregion
		Log("Cloud data downloaded");
		
		((ChooseSaveGamePopup)Manager<MenuManager>.Instance.Get<Popup>("ChooseSaveGamePopup")).AssignSaveGames(HandleData.GetString(HandleData.ActiveSaveId), cloudData["data"].ToString());
		Manager<MenuManager>.Instance.Set<Popup>("ChooseSaveGamePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
	}
	
	/// <summary>
	/// The cloudData parameter shadows the field; with compareToLocal true and no object passed,
	/// the save is fetched again before comparing. With compareToLocal false, the local save
	/// replaces the cloud one without comparison.
	/// </summary>
	public void Synchronize(bool compareToLocal, System.Action callBack = null, ParseObject cloudData = null){
		if(compareToLocal && cloudData != null){
			CompareFile(cloudData, MyInfo());
			if(callBack != null){
				callBack();
			}
			return;
		}
		if(compareToLocal){
			var query = new ParseQuery<ParseObject>(HandleData.ActiveSaveId).WhereEqualTo("profileId", me.ProfileID);
			FindAsync(query, (result)=>{
				CompareFile(result, MyInfo());
				if(callBack != null){
					callBack();
				}
			});				
		}
		else{
			//overwrite cloud save
			FindAndUpdate(HandleData.ActiveSaveId, new ParseQuery<ParseObject>(HandleData.ActiveSaveId).WhereEqualTo("profileId", me.ProfileID), MyInfo(), null, callBack);
		}
		
	}
	
	public void CompareFile(ParseObject parseObject, Dictionary<string,object> info){
		var jsonLocal = info["data"] as string;
		string jsonCloud = string.Empty;
		if(parseObject != null){
			jsonCloud = parseObject["data"] as string;
		}
		
		// Despite the names, hasAcloudSave tests the local JSON and hasAlocalSave tests the cloud
		// JSON; the branches below follow the values.
		var hasAcloudSave = !string.IsNullOrEmpty(jsonLocal);
		var hasAlocalSave = !string.IsNullOrEmpty(jsonCloud);
		Hashtable localHashtable = null;
		Hashtable cloudHashtable = null;
		DateTime cloudDate = new DateTime();
		if(hasAlocalSave){
			cloudHashtable = Json.decode(jsonCloud).ToHashtable();
			cloudDate = Convert.ToDateTime(cloudHashtable["Date"]);
		}
		bool isMyCloudSave = true;
		DateTime hashTableDate = new DateTime();
		if(hasAcloudSave){
			localHashtable = Json.decode(jsonLocal).ToHashtable();
			string userIdString = localHashtable.ContainsKey("UserID") ? (string)localHashtable["UserID"] : string.Empty;
			isMyCloudSave = string.IsNullOrEmpty(userIdString) || userIdString == Manager<FacebookManager>.Instance.LoggedInUser.ProfileID;
			hashTableDate = Convert.ToDateTime(localHashtable["Date"]);
		}
		
		// Only one side has data: it is copied to the other side.
		if(hasAcloudSave && !hasAlocalSave){//local yes - cloud no - local to cloud
			Save(parseObject, info, null);
		}
		
		if(hasAlocalSave && !hasAcloudSave){//cloud yes - local no - cloud to local
			HandleData.SetString(HandleData.ActiveSaveId, jsonCloud);	
		}
		
		// Both exist: the later Date wins. If the cloud Date is one hour after the local one, the
		// cloud JSON overwrites local storage; equal Ticks leave both untouched.
		if(hasAcloudSave && hasAlocalSave){
			if(cloudDate.Ticks > hashTableDate.Ticks){
				HandleData.SetString(HandleData.ActiveSaveId, jsonCloud);
			}
			if(cloudDate.Ticks < hashTableDate.Ticks){
				if(parseObject != null){
					Save(parseObject, info, null);
				}
				else{
					Save(HandleData.ActiveSaveId, info, null);
				}
			}
		}
	}

	public void AllowParseSync(){
		savingAllowed = true;
	}
	
	public void SyncSaveGame(){
		// Uploads only when saving is allowed, something changed, no upload or cooldown is
		// running, the intro tutorial is not active and the game is in the INGAME state.
		if(savingAllowed && dataChanged && !waitForSyncInterval && !uploadingData && !Manager<TutorialManager>.Instance.IntroTutorial && Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME){
			Log("Save");
			// Set before the async call so repeated calls cannot start a second upload; cleared in
			// the callback along with dataChanged.
			uploadingData = true;
			Synchronize(false, ()=>{
				uploadingData = false;
				dataChanged = false;
				StartCoroutine(WaitForSaveTimer());
			});	
		}
	}
	
	private IEnumerator WaitForSaveTimer(){
		waitForSyncInterval = true;
		var timeLeft = minimalSaveInterval;
		// Each pass subtracts the frame's delta time and waits that long, until the 10-second
		// budget runs out.
		while(timeLeft > 0){
			timeLeft -= UnityEngine.Time.deltaTime;
			yield return new WaitForSeconds(UnityEngine.Time.deltaTime);
		}
		waitForSyncInterval = false;
	}
	
	public void StopParseSync(){
		savingAllowed = false;
	}
	
	private void OnApplicationPause(bool paused){
		// On pausing, tries an upload; SyncSaveGame's guards still decide whether it happens.
		if(paused){
			SyncSaveGame();
		}
	}

	private void Log(string message){
	}
}
