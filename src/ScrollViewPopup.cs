using UnityEngine;

#pragma warning disable 0649

/// <summary>
/// Popup specific ScrollView with minimal functionality
/// </summary>
public class ScrollViewPopup<T> : Popup where T : UIObject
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
		base.InitializeBase();

		// Only the list is built here; the settings are bound in Initialize.
		scrollViewList = new ScrollViewList<T>(scrollViewSettings);

	}

	/// <summary>
	/// Initializes variables that need to be created/cashed
	/// </summary>
	protected override void Initialize ()
	{
		base.Initialize ();

		scrollViewList.Initialize();
	}

	/// <summary>
	/// Handles initialization of stuff when it gets activated
	/// </summary>
	public override void Show ()
	{
		base.Show();
		// A reposition each time the popup is shown catches layout changes made while it was
		// hidden.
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
