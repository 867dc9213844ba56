/*
 * Holds one Facebook friend's profile data, the requests pending from them, and their profile
 * pictures cached per display size. SetProfilePicture is the entry point for pictures: it shows
 * the default image, records the size being loaded in shared fields, starts LoadProfilePicture,
 * and waits until HandleTextureLoaded stores the texture and sets the loaded flag. Because the
 * size and the flag are single fields, only one picture load per user should be in flight at a
 * time.
 */
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;

public class FBUser {

	public enum PictureTypes {
		ObjectButton,
		UserField,
		Popup,
		Invite
	}

	private string displayName;
	private string profileID;
	private string email;
	private string country;
	private int age;
	private bool isMale;

	private bool installed;
	
	private Dictionary<PictureTypes, Texture> profilePicture = new Dictionary<PictureTypes, Texture>();
	
	private PictureTypes pictureLoadingtype;
	private bool pictureLoaded;

	private string pictureUrl;

	private bool isToggled;
	
	private List<FBRequest> pendingRequests = new List<FBRequest>();
		
	/// <summary>
	/// Fills email and country with empty strings, age with 0 and isMale with false.
	/// </summary>
	public FBUser(string _displayName, string _profileID, bool _installed = false, string pictureUrl = null) 
		: this(_displayName, _profileID, string.Empty, string.Empty, 0, false, _installed, pictureUrl) {
	}
	
	public FBUser(string displayName, string profileID, string email, string country, int age, bool isMale, bool installed = false, string pictureUrl = null) {
		this.displayName = displayName;
		this.profileID = profileID;
		this.email = email;
		this.country = country;
		this.age = age;
		this.isMale = isMale;
		this.installed = installed;
		
		// Installed friends start toggled on, and Reset restores this same default.
		this.isToggled = installed;
		
		this.pictureUrl = pictureUrl;
	}
	
	public string DisplayName { get { return this.displayName; } }
	public string ProfileID { get { return this.profileID; } set { this.profileID = value; } }
	public string Email { get { return this.email; } set { this.email = value; } }
	public string Country { get { return this.country; } set { this.country = value; } }
	public int Age { get { return this.age; } set { this.age = value; } }
	public bool IsMale { get { return this.isMale; } set { this.isMale = value; } }
	public Dictionary<PictureTypes, Texture> ProfilePicture { get { return profilePicture; } }

	public bool Installed { get { return installed; } }
	
	public List<FBRequest> PendingRequests { get { return pendingRequests; } }

	public string PictureUrl {
		get { return pictureUrl; }
		set { pictureUrl = value; }
	}

	public bool IsToggled {
		get { return isToggled; }
		set { isToggled = value; }
	}

	private void LoadProfilePicture(PictureTypes pictureTypes) {
		string url = profileID;
		
		// Graph paths are built from the profile ID; for example, UserField gives
		// "<id>/picture?height=64&width=64", while ObjectButton and Popup ask for 128 and 256
		// pixels.
		switch(pictureTypes) {
			case PictureTypes.UserField:
				url += "/picture?height=64&width=64";
				break;
			case PictureTypes.ObjectButton:
				url += "/picture?height=128&width=128";
				break;
			case PictureTypes.Popup:
				url += "/picture?height=256&width=256";
				break;
			case PictureTypes.Invite:
				if(!String.IsNullOrEmpty(pictureUrl)) {
					// FBUser is not a MonoBehaviour, so the download runs on FacebookManager's
					// coroutine runner, and the early return skips the Graph call.
					Manager<FacebookManager>.Instance.StartCoroutine(this.DownloadProfilePicture());
				}
				return;
		}
		
		FB.API(url, Facebook.HttpMethod.GET, ProfilePictureCallBack, null);
	}

	private IEnumerator DownloadProfilePicture() {
		WWW www = new WWW(pictureUrl);
		
		yield return www;
		
		HandleTextureLoaded(www.texture);
	}
	
	public void ProfilePictureCallBack(FBResult result) {
		HandleTextureLoaded(result.Texture);
	}

	private void HandleTextureLoaded(Texture2D texture) {
		if(texture == null)
			return;
		
		// Compresses the texture in memory at normal rather than high quality before caching it.
		texture.Compress(false);
		
		// Stores the texture under the size recorded by SetProfilePicture, not under the request
		// that produced it.
		profilePicture[pictureLoadingtype] = texture;
		
		pictureLoaded = true;
	}
	
	public IEnumerator SetProfilePicture(UITexture uiTexture, PictureTypes pictureTypes) {
		if(!profilePicture.ContainsKey(pictureTypes)) {
			uiTexture.mainTexture = Manager<FacebookManager>.Instance.DefaultProfilePicture;		
			pictureLoadingtype = pictureTypes;		
			pictureLoaded = false;
			
			LoadProfilePicture(pictureTypes);
			
			while(!pictureLoaded) {
				// Polls about once a frame until the texture callback sets pictureLoaded.
				yield return new WaitForSeconds(Time.deltaTime);
			}
			
			System.GC.Collect();
		}

		// Falls back to the default picture when nothing was cached for this size.
		uiTexture.mainTexture = profilePicture.ContainsKey(pictureTypes) ? profilePicture[pictureTypes] : Manager<FacebookManager>.Instance.DefaultProfilePicture;
	}
		
	public void AddRequest(FBRequest request) {
		// Requests are deduplicated by ID, so adding a known request again does nothing.
		if(!pendingRequests.Exists(r => r.ID == request.ID)) {
			pendingRequests.Add(request);
		}
	}
	
	public bool HasGift() {
		// Send and Invite count as gifts, the same test that GetPendingGifts filters by.
		foreach(FBRequest request in pendingRequests) {
			if(request.RequestType == FBRequest.RequestTypes.Send
			   || request.RequestType == FBRequest.RequestTypes.Invite)
				return true;
		}
		
		return false;
	}
		
	public List<FBRequest> GetPendingGifts() {
		return pendingRequests.FindAll(r => r.RequestType == FBRequest.RequestTypes.Send 
		                                 || r.RequestType == FBRequest.RequestTypes.Invite);
	}
	
	/// <summary>
	/// Only Ask-typed requests count here, matching GetPendingReceivedRequests.
	/// </summary>
	public bool HasRequest() {
		foreach(FBRequest request in pendingRequests) {
			if(request.RequestType == FBRequest.RequestTypes.Ask)
				return true;
		}
		
		return false;
	}
	
	public List<FBRequest> GetPendingReceivedRequests() {
		return pendingRequests.FindAll(r => r.RequestType == FBRequest.RequestTypes.Ask);
	}
		
	public void Reset() {
		this.isToggled = installed;
	}
}
