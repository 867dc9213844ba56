using UnityEngine;

#pragma warning disable 0649

/// <summary>
/// Tab specific ScrollView with minimal functionality
/// </summary>
public class ScrollViewTab<T> : Tab where T : UIObject
{
	#region Variables

	// Serialized Variables
	[SerializeField] private ScrollViewSettings scrollViewSettings;
	
	//=============================
	// PROTECTED
	//=============================

	protected ScrollViewList<T> scrollViewList;

	//=============================
	// PUBLIC
	//=============================

	// Cached variables
	public ScrollViewList<T> ScrollViewList { get { return scrollViewList; } }
	
	#endregion

	#region UIObject Methods

	/// <summary>
	/// Initializations all the lists
	/// </summary>
	public override void InitializeBase ()
	{
		// Unlike the other wrappers, this one initializes the list straight after creating it.
		base.InitializeBase();

		scrollViewList = new ScrollViewList<T>(scrollViewSettings);
		scrollViewList.Initialize();
	}
	
	/// <summary>
	/// Handles initialization of stuff when it gets activated
	/// </summary>
	public override void Enable ()
	{
		base.Enable();
		// A reposition on every enable catches layout changes made while the tab was hidden.
		scrollViewList.Reposition();
	}

	/// <summary>
	/// Handle disabling of objects
	/// </summary>
	public override void Disable ()
	{
		// Reset before base.Disable, while the pooled rows are still present.
		scrollViewList.Reset();
		base.Disable();
	}

	#endregion
}
