using UnityEngine;

/// <summary>
/// A debug option part of a debug menu.
/// </summary>
public class DebugOption
	{
	/// <summary>
	/// Owner of this debug option.
	/// </summary>
	private DebugOptions options;
	/// <summary>
	/// Sub-options of the debug menu.
	/// </summary>
	private DebugOptions subOptions;
	/// <summary>
	/// Title of the debug option.
	/// </summary>
	private string title = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="DebugOption"/> class.
	/// </summary>
	/// <param name="_title">
	/// The title.
	/// </param>
	public DebugOption(string _title)
		{
		// Get variables
		title = _title;
		}

	/// <summary>
	/// Initializes a new instance of the <see cref="DebugOption"/> class.
	/// </summary>
	/// <param name="_title">
	/// The title.
	/// </param>
	/// <param name="_subTitle">
	/// The sub title of the sub options.
	/// </param>
	/// <param name="_subOptions">
	/// Sub-options.
	/// </param>
	public DebugOption(string _title, string _subTitle, params DebugOption[] _subOptions)
		{
		// Get variables
		title = _title;

		// Create sub-option if given
		if (_subOptions != null)
			subOptions = new DebugOptions(_subTitle, options, _subOptions);
		}

	/// <summary>
	/// Gets the debug options that contain this DebugOption.
	/// </summary>
	/// <value>
	/// The debug options.
	/// </value>
	public DebugOptions Options
		{
		get { return options; }
		// Setting the owner also re-points this option's sub-menu at that owner. The constructor
		// had no owner to pass, so the sub-menu's parent stays null until this runs.
		set
			{
			// Assign options
			options = value;

			// Assign parent options
			if (subOptions != null)
				subOptions.ParentOptions = options;
			}
		}

	/// <summary>
	/// Gets the parent debug options.
	/// </summary>
	/// <value>
	/// The debug options.
	/// </value>
	public DebugOptions ParentOptions
		{
		// Needs Options to be set first, which happens when this option is passed to a
		// DebugOptions.
		get { return options.ParentOptions; }    
		}

	/// <summary>
	/// Gets the sub-options of this DebugOption.
	/// </summary>
	/// <value>
	/// The debug options.
	/// </value>
	public DebugOptions SubOptions
		{
		get { return subOptions; }
		}

	/// <summary>
	/// Gets the title.
	/// </summary>
	/// <value>
	/// The title.
	/// </value>
	public string Title
		{
		get { return title; }
		}
	}
