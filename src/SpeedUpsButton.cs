/// <summary>
/// Speed ups button.
/// </summary>
public class SpeedUpsButton : UIObject {
	/// <summary>
	/// The speed ups label.
	/// </summary>
	private UILabel speedUps;

	#region Main Methods
	/// <summary>
	/// Initializes the properties of the button.
	/// </summary>
	public override void InitializeBase() { 
		// Call Base
		base.InitializeBase();
		// Expects a Content/Count child holding a UILabel.
		speedUps = CachedTransform.FindChild("Content/Count").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Updates the credits.
	/// </summary>
	public void UpdateCredits() {
		// Shows the player's current speed-up amount.
		speedUps.text = Manager<DataManager>.Instance.PlayerData.Currency.SpeedUps.Amount.ToString();
	}

	/// <summary>
	/// Asks for speed ups.
	/// </summary>
	public void GetSpeedUps() {
		// Speed-ups are asked for through Facebook.
		Manager<FacebookManager>.Instance.AskForSpeedUps();
	}
	#endregion
}
