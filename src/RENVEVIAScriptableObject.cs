using UnityEngine;
using System;

/// <summary>
/// Base class for game data assets stored as Scriptable Objects.
/// </summary>
public class RENVEVIAScriptableObject : ScriptableObject
{
	/// <summary>
	/// GUID of this Scriptable Object asset.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private string guid;

	/// <summary>
	/// The file name of this asset.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	private string fileName;

	/// <summary>
	/// Indicates if the Scriptable Object Class has been Initialize() (either at runtime or in editor).
	/// </summary>
	protected bool initialized;

	/// <summary>
	/// Asset assets folder cached for reduce the calcul of recreate it at each initialization.
	/// </summary>
	protected string assetsFolder;

	/// <summary>
	/// Indicate any effect this asset could have on game logic. Could also be used for state filtering.
	/// </summary>
	[SerializeField]
	private bool isEnabled = true;

	/// <summary>
	/// Gets or sets the GUID of this asset.
	/// </summary>
	public string Guid {
		// Unlike FileName, the GUID can be set at runtime. It lives in a hidden serialized field,
		// so it is saved with the asset.
		get { return guid; }
		set { guid = value; }
	}

	/// <summary>
	/// Gets the name of this file in the database (assets folder)
	/// </summary>
	public string FileName {
		// There is no setter, so the value comes only from serialized data. Label returns the same
		// field.
		get { return fileName; }
	}

	/// <summary>
	/// Read-only; defaults to true and changes only through serialized data.
	/// </summary>
	public bool IsEnabled {
		get { return isEnabled; }
	}

	/// <summary>
	/// Gets a value indicating whether the Scriptable Object has been Initialize() (either at runtime or in editor).
	/// </summary>
	/// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
	public bool Initialized { get { return initialized; } }

	/// <summary>
	/// Label used for display in inspector popups.
	/// </summary>
	public virtual string Label { get { return fileName; } }

	/// <summary>
	/// Path of the Scriptable Object in Asset folder. Use only for debug (DO NOT USE to Load file).
	/// </summary>
	public virtual string Path { get { return string.Empty; } }

	/// <summary>
	/// Marks the Scriptable Object as initialized.
	/// </summary>
	public virtual void Initialize ()
	{
		// Initialize(string) also ends here, so overrides must call base for Initialized to turn
		// true.
		initialized = true;
	}

	/// <summary>
	/// Initializes the Scriptable Object and make it ready for database.
	/// </summary>
	/// <param name="assetsFolder">The relative path to the assets folder (do not start with slash, use '/' for separator). </param>
	public virtual void Initialize (string assetsFolder)
	{
		// The folder is stored before Initialize() runs, so an override of the parameterless
		// Initialize can already read assetsFolder. Swapping the two calls breaks that.
		UpdateAssetsFolder(assetsFolder);
		Initialize ();
	}

	/// <summary>
	/// Updates the assets folder path.
	/// </summary>
	/// <param name="assetsFolder">Assets folder.</param>
	protected virtual void UpdateAssetsFolder(string assetsFolder)
	{
		// Stored exactly as passed, without normalizing separators or a leading slash.
		this.assetsFolder = assetsFolder;
	}
}
