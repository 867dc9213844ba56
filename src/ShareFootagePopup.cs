/*
 * Shows a captured screenshot for sharing. The preview texture is sized to the menu resolution and
 * the envelope graphic is placed against its bottom edge. ShareScreenshot hands the screenshot to
 * the native share API and logs two analytics events. Close returns to the previously stacked
 * popup if there is one, and destroys the screenshot unless publish is set.
 */
using UnityEngine;
using System;

public class ShareFootagePopup : Popup 
{
	#region Variables

	UITexture texture = null;
	
	Texture2D screenshot = null;
	
	bool publish = false;
	#endregion

	#region Main Methods
	
	public override void InitializeBase()
	{
		base.InitializeBase();

		this.cachedTransforms.Add("ScreenshotButton", this.cachedTransforms["PopupPanel"].FindChild("Content/ScreenshotButton/"));
		this.cachedTransforms.Add("Envelope", this.cachedTransforms["PopupPanel"].FindChild("Content/ScreenshotButton/Screenshot/Envelope"));
		
		this.texture  = this.cachedTransforms["PopupPanel"].FindChild("Content/ScreenshotButton/Screenshot/Texture").GetComponent<UITexture>();
	}

	public override void Enable()
	{
		base.Enable();
		
		Manager<AnalyticsManager>.Instance.SeesActivity("ShareFootage");
	}
	
	public override void UpdateScreenshot(Texture2D screenshot)
	{
		this.screenshot = screenshot;
		
		this.texture.mainTexture = screenshot;
		// Height is the width divided by the menu resolution; for example, width 400 at a
		// resolution of 1.6 gives height 250.
		this.texture.height = Mathf.RoundToInt(this.texture.width / Manager<MenuManager>.Instance.Resolution);
		
		// Only y changes, placing the envelope half of (height minus 40) below centre; for
		// example, a height of 250 gives -105.
		this.cachedTransforms["Envelope"].localPosition = new Vector3(this.cachedTransforms["Envelope"].localPosition.x, ((this.texture.height - 40f)  * -0.5f), this.cachedTransforms["Envelope"].localPosition.z);
		
		// Each new screenshot starts unpublished, so Close will destroy it.
		this.publish = false;
	}
	
	public override void Close()
	{
		if (Manager<MenuManager>.Instance.Popups.Previous != null) {
			// The previous popup is brought back by its type name, then cleared so a later Close
			// falls through to base.Close.
			Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show, false);
			
			Manager<MenuManager>.Instance.Popups.Previous = null;
		} else {
			base.Close();
		}
			
		if (this.texture != null) {
			this.texture.mainTexture = null;
		}
		
		// The texture is released from the UITexture first, then the screenshot is destroyed
		// immediately to free its memory.
		if (!this.publish && this.screenshot != null) {
			UnityEngine.Object.DestroyImmediate(this.screenshot);
			this.screenshot = null;
		}
	}
	
	public void ShareScreenshot()
	{
		Manager<NativeSocialManager>.Instance.Share(this.screenshot, string.Empty, false);
		
		Manager<AnalyticsManager>.Instance.ShareActivity("ShareFootage");
		Manager<AnalyticsManager>.Instance.ShareActivity("ShareScreenshot");
	}
	#endregion
}
