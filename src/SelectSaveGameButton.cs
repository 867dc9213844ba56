/// <summary>
/// Holds which save to pick and whether it is cloud or local, and shows its level.
/// </summary>
public class SelectSaveGameButton : UIObject {
	/// <summary>
	/// The save games types.
	/// </summary>
	public enum SaveGameTypes { Cloud, Local }
	
	/// <summary>
	/// The type of the save game.
	/// </summary>
	private SaveGameTypes saveGameType;

	/// <summary>
	/// The save game.
	/// </summary>
	private string saveGame;

	/// <summary>
	/// The level localized object.
	/// </summary>
	private LocalizedObject levelLocalizedObject;

	/// <summary>
	/// Gets or sets the type of the save game.
	/// </summary>
	/// <value>The type of the save game.</value>
	public SaveGameTypes SaveGameType {
		get {
			return saveGameType;
		}
		
		set {
			saveGameType = value;
		}
	}

	/// <summary>
	/// Gets or sets the save game.
	/// </summary>
	/// <value>The save game.</value>
	public string SaveGame {
		get {
			return saveGame;
		}
		
		set {
			saveGame = value;
		}
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init() {
		// Must be called before UpdateLevellabel, which otherwise hits a null reference.
		levelLocalizedObject = transform.FindChild("LevelLabel").GetComponent<LocalizedObject>();
	}

	/// <summary>
	/// Updates the level label.
	/// </summary>
	/// <param name="level">Level.</param>
	public void UpdateLevellabel(int level) {
		// The level is formatted into the label's existing text.
		levelLocalizedObject.UpdateLabel(string.Empty, level);
	}
}
