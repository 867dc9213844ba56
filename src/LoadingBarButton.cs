using UnityEngine;

/// <summary>
/// Holds inspector-set layout and colour values for the loading bar and starts the game when
/// pressed.
/// </summary>
public class LoadingBarButton : UIObject {
	/// <summary>
	/// The position.
	/// </summary>
	[SerializeField]
	private Vector3 position = new Vector3(0f, -640f, -100f);
	
	/// <summary>
	/// The loading color of the loading bar.
	/// </summary>
	[SerializeField]
	private Color loadingColor = new Color(0.08235294f, 0.94509804f, 0.99607843f, 1f);
	
	/// <summary>
	/// The finished color of the loading bar.
	/// </summary>
	[SerializeField]
	private Color finishedColor = new Color(0.9882353f, 0.654902f, 0.003921569f, 1f);
	
	/// <summary>
	/// The error color of the loading bar.
	/// </summary>
	[SerializeField]
	private Color errorColor = new Color(0.5019608f, 0.000000f, 0.000000f, 1f);

	/// <summary>
	/// The update color of the loading bar.
	/// </summary>
	[SerializeField]
	private Color updateColor = new Color(0.5019608f, 0.000000f, 0.000000f, 1f);
	#region Properties
	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <value> The position. </value>
	public Vector3 Position {
		get {
			return position;
		}
	}

	/// <summary>
	/// Gets the color of the loading.
	/// </summary>
	/// <value> The color of the loading. </value>
	public Color LoadingColor {
		get {
			return loadingColor;
		}
	}

	/// <summary>
	/// Gets the color of the finished.
	/// </summary>
	/// <value> The color of the finished. </value>
	public Color FinishedColor {
		get {
			return finishedColor;
		}
	}
	
	/// <summary>
	/// Gets the color of the error.
	/// </summary>
	/// <value> The color of the error. </value>
	public Color ErrorColor {
		get {
			return errorColor;
		}
	}

	/// <summary>
	/// Gets the color of the update.
	/// </summary>
	/// <value> The color of the update. </value>
	public Color UpdateColor {
		get {
			return updateColor;
		}
	}
	#endregion
	
	#region Main Methods
	/// <summary>
	/// Starts the game.
	/// </summary>
	public void StartGame() {
		(Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition") as StartGameTransition).StartGame();
	}
	#endregion
}
