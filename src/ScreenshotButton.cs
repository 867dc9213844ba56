using System.Collections;
using UnityEngine;

/// <summary>
/// Screenshot button.
/// </summary>
public class ScreenshotButton : UIObject {
	/// <summary>
	/// Updates the visibility.
	/// </summary>
	/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
	public void UpdateVisibility(bool isEnabled = true) {
		// Hidden during tutorial chains and in the Facebook canvas build, whatever is passed.
		if(isEnabled && !Manager<TutorialManager>.Instance.TutorialChainActive && BuildProfile.Instance.StoreVersion != BuildProfile.StoreType.FacebookCanvas) {
			Enable();
		}
		else {
			Disable();
		}
	}

	public void MakeScreenshot() {
		StartCoroutine(ShareScreenshot());
	}

	private IEnumerator ShareScreenshot() {
		// We should only read the screen after all rendering is complete
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;

		Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
		image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		image.Apply();

		Manager<NativeSocialManager>.Instance.Share(image);
		Manager<AnalyticsManager>.Instance.ShareActivity("ShareScreenshot");

		// The texture is destroyed right after sharing, so the share call must finish with it
		// first.
		DestroyImmediate(image);
	}
}
