using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Container class for debug options.
/// </summary>
public class DebugOptions
	{
	/// <summary>
	/// Parent debug options, higher level.
	/// </summary>
	private DebugOptions parentOptions;
	/// <summary>
	/// Debug option vault.
	/// </summary>
	private List<DebugOption> options = new List<DebugOption>();
	/// <summary>
	/// Title of the debug options.
	/// </summary>
	private string title = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="DebugOptions"/> class.
	/// </summary>
	/// <param name="_title">
	/// The title.
	/// </param>
	/// <param name="_parentOptions">
	/// The parent options.
	/// </param>
	/// <param name="debugOptions">
	/// The debug options.
	/// </param>
	public DebugOptions(string _title, DebugOptions _parentOptions, params DebugOption[] debugOptions)
		{
		// Get variables
		title = _title;
		// Sub-menus built inside a DebugOption start with a null parent here. The
		// DebugOption.Options setter fills it in later.
		parentOptions = _parentOptions;

		// Add options to list
		foreach (var option in debugOptions)
			{
			options.Add(option);
			// Assigning this also links the option's own sub-menu back to this list as its parent.
			option.Options = this;
			}
		}

	/// <summary>
	/// Gets or sets the parent options.
	/// </summary>
	/// <value>
	/// The parent debug options.
	/// </value>
	public DebugOptions ParentOptions
		{
		get { return parentOptions; }
		set { parentOptions = value; }
		}

	/// <summary>
	/// Gets the options.
	/// </summary>
	/// <value>
	/// The debug options.
	/// </value>
	public List<DebugOption> Options
		{
		get { return options; }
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
