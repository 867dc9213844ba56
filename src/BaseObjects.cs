using UnityEngine;

/// <summary>
/// The HUD parts shown over every menu ("UI/BaseObjects/BaseObjects"): the credits, speed-ups and
/// screenshot buttons, found anywhere below this object. It stays hidden until the game has
/// loaded and GameManager enables it.
/// </summary>
public class BaseObjects : UIObject
{
	private CreditsButton creditsButton;
	private SpeedUpsButton speedUpsButton;
	private ScreenshotButton screenshotButton;

	public CreditsButton CreditsButton
	{
		get { return creditsButton; }
	}

	public SpeedUpsButton SpeedUpsButton
	{
		get { return speedUpsButton; }
	}

	public ScreenshotButton ScreenshotButton
	{
		get { return screenshotButton; }
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		creditsButton = GetComponentInChildren<CreditsButton>(true);
		speedUpsButton = GetComponentInChildren<SpeedUpsButton>(true);
		screenshotButton = GetComponentInChildren<ScreenshotButton>(true);

		if (creditsButton != null)
		{
			creditsButton.InitializeBase();
		}
		if (speedUpsButton != null)
		{
			speedUpsButton.InitializeBase();
		}
		if (screenshotButton != null)
		{
			screenshotButton.InitializeBase();
		}

		Hide();
	}

	public override void Enable()
	{
		base.Enable();

		if (speedUpsButton != null)
		{
			speedUpsButton.gameObject.SetActive(BuildProfile.Instance.SpeedupsActive);
		}

		UpdateCredits();
		UpdateRecording();
	}

	/// <summary>
	/// Shows the player's current gems, pearls and speed-ups.
	/// </summary>
	public void UpdateCredits()
	{
		if (creditsButton != null)
		{
			creditsButton.UpdateCredits();
		}
		if (speedUpsButton != null)
		{
			speedUpsButton.UpdateCredits();
		}
	}

	/// <summary>
	/// The screenshot button is offered once the intro tutorial is over.
	/// </summary>
	public void UpdateRecording()
	{
		if (screenshotButton != null)
		{
			screenshotButton.UpdateVisibility(!Manager<TutorialManager>.Instance.IntroTutorial);
		}
	}
}
