/*
 * Previews an Open Graph story before the player shares it. UpdateInformation stores the action,
 * object and screenshot, fills the title and description, sizes the thumbnail to the screenshot's
 * aspect ratio and recentres the text beside it. Publish posts the story through Facebook when the
 * player is logged in. Otherwise it passes the typed message, or the title when nothing was typed,
 * to the native share API, with or without the screenshot. Close destroys the screenshot unless
 * Publish ran.
 */
using UnityEngine;
using System;

public class ShareMessagePopup : Popup 
{
	#region Variables

	UIInput messageInput = null;
	
	UILabel title = null;
	UILabel message = null;
	UITexture texture = null;
	
	OpenGraph.GraphAction graphAction = OpenGraph.GraphAction.Unlock;
	OpenGraph.GraphObject graphObject = OpenGraph.GraphObject.Dressup;
	string objectId = string.Empty;
	#endregion

	#region Variables
	
	private string activityName
	{
		// Joins the action and object enum names; for example, Unlock with Dressup gives
		// "UnlockDressup".
		get { return this.graphAction.ToString() + this.graphObject.ToString(); }
	}

	Texture2D screenshot = null;
	
	// baseWidth is the width of the label for the message
	int baseWidth = 0;

	/// <summary>
	/// Set by Publish so that Close keeps the screenshot alive for the post or share using it.
	/// </summary>
	bool published = false;

	#endregion

	#region Main Methods
	
	public override void InitializeBase()
	{
		base.InitializeBase();

		this.cachedTransforms.Add("MessageContent", this.cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/MessageContent"));
		
		this.messageInput = this.cachedTransforms["PopupPanel"].FindChild("Content/UserMessage").GetComponent<UIInput>();
		
		this.title = this.cachedTransforms["MessageContent"].FindChild("Title").GetComponent<UILabel>();
		this.message = this.cachedTransforms["MessageContent"].FindChild("Message").GetComponent<UILabel>();
		this.texture = this.cachedTransforms["MessageContent"].FindChild("Texture").GetComponent<UITexture>();
	}

	public void UpdateInformation(OpenGraph.GraphAction graphAction, OpenGraphData graphData, Texture2D screenshot, bool postScreenshot = true)
	{
		this.graphAction = graphAction;
		this.graphObject = graphData.Type;
		this.objectId = graphData.InternalName;
		// Stored before layout, so the preview shows the screenshot even when postScreenshot is
		// false.
		this.screenshot = screenshot;

		this.title.text = Manager<FacebookManager>.Instance.OpenGraph.GeneratePreviewStoryText(this.graphAction, graphData.Type, graphData.Title);
		this.message.text = graphData.Description;
		
		float offset = 0;
		
		if (screenshot != null) {
			// The thumbnail keeps its height and takes the screenshot's aspect. For example, a
			// 1280x720 shot on a 100-high texture gives width 178 and offset 39.
			float ratio = (float)screenshot.width / (float)screenshot.height;	
			this.texture.width = Mathf.RoundToInt(this.texture.height * ratio);

			offset = ((this.texture.width - this.texture.height) * 0.5f);
		} else {
			// Without a screenshot the thumbnail is square and the offset stays 0.
			this.texture.width = this.texture.height;
		}
		
		this.texture.mainTexture = this.screenshot;
		
		this.messageInput.value = string.Empty;
		
		CenterContent centerContent = this.cachedTransforms["MessageContent"].GetComponent<CenterContent>();
		// Whichever of title and message prints wider drives the centring and is the label
		// narrowed below.
		centerContent.Label = (this.title.printedSize.x > this.message.printedSize.x) ? this.title : this.message;
		
		centerContent.CenterWithOffset(offset);

		// The first measured label width is kept as the reference, so later calls subtract from it
		// rather than from an already narrowed width.
		if (this.baseWidth == 0) {
			this.baseWidth = centerContent.Label.width;
		}
		
		// For example, a base width of 400 with offset 39 leaves 361.
		centerContent.Label.width = this.baseWidth - (int)offset;
		
		// When postScreenshot is false the field is cleared. Publish then takes the text-only
		// path, and Close does not destroy the texture that was passed in.
		this.screenshot = (!postScreenshot) ? null : screenshot;
		
		Manager<AnalyticsManager>.Instance.SeesActivity(this.activityName);
		
		this.published = false;
	}

	public void Publish()
	{
		this.messageInput.isSelected = false;
		this.published = true;
		
		Manager<AnalyticsManager>.Instance.ShareActivity(this.activityName);

		// Logged-in players post through FacebookManager, which runs the screenshot post as a
		// coroutine on itself. Otherwise the native share receives the typed text, or the title
		// when the input is empty, each with a trailing space.
		if (this.screenshot != null) {
			if (Manager<FacebookManager>.Instance.IsLoggedIn) {
				Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.OpenGraph.PostStoryScreenShot(this.graphAction, this.objectId, this.messageInput.label.text, this.screenshot));
				this.Close();
			} else if (!string.IsNullOrEmpty(this.messageInput.label.text)) {
				Manager<NativeSocialManager>.Instance.Share(this.screenshot, this.messageInput.label.text + " ");
			} else {
				Manager<NativeSocialManager>.Instance.Share(this.screenshot, this.title.text + " ", false);
			}
		} else {
			if (Manager<FacebookManager>.Instance.IsLoggedIn) {
				Manager<FacebookManager>.Instance.OpenGraph.PostStory(this.graphAction, this.objectId, this.messageInput.label.text);
				this.Close();
			} else if (!string.IsNullOrEmpty(this.messageInput.label.text)) {
				Manager<NativeSocialManager>.Instance.Share(this.messageInput.label.text + " ");
			} else {
				Manager<NativeSocialManager>.Instance.Share(this.title.text + " ", false);
			}
		}
		
		
		this.Close();
	}
	
	public override void Close()
	{
		base.Close();
		
		// The preview texture is cleared before the screenshot can be destroyed.
		this.texture.mainTexture = null;
		
		// The screenshot is destroyed only if it was never published; the reference is dropped in
		// both cases.
		if (this.screenshot != null) {
			if (!this.published) {
				UnityEngine.Object.DestroyImmediate(this.screenshot);
			}
			this.screenshot = null;
		}
	}
	#endregion
}
