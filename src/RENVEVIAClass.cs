using System;

/// <summary>
/// Base class for game data objects that need initialization, update and cleanup.
/// </summary>
public class RENVEVIAClass
{
	/// <summary>
	/// Indicates if the Scriptable Object Class has been Initialize() (either at runtime or in editor).
	/// </summary>
	protected bool initialized;

	/// <summary>
	/// Gets a value indicating whether the Scriptable Object has been Initialize() (either at runtime or in editor).
	/// </summary>
	/// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
	public bool Initialized { get { return initialized; } }

	/// <summary>
	/// Label used for display in inspector popups.
	/// </summary>
	public virtual string Label { get { return "[NO LABEL]"; } }

	/// <summary>
	/// Initializes the Scriptable Object and make it ready for database.
	/// </summary>
	public virtual void Initialize ()
	{
		// This is the only place that sets the flag, so an override that skips base.Initialize()
		// leaves Initialized false. Nothing here resets it, so Clear() does not undo
		// initialization.
		initialized = true;
	}

	/// <summary>
	/// Application update method.
	/// </summary>
	public virtual void Update()
	{
	}
	
    /// <summary>
	/// Frees the memory for this instance.
	/// </summary>
	public virtual void Clear ()
	{
	}
}
