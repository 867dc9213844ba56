/*
 * Draws an immediate-mode GUI drop-down: a button shows the selected entry, or the start text, and
 * clicking it opens a one-column selection grid below the button. Show is called on every GUI pass
 * and returns the current index. The static BoxActive flag is shared by every instance, so while
 * one list is open the other boxes draw disabled. A mouse-up seen while the list is open closes it
 * at the end of that same call, after the grid has taken the click.
 */
using System;
using UnityEngine;

public class ComboBox
{
	private bool active;
	private string[] content;
	private int index = -1;
	private string startText;
	/// <summary>
	/// Shared by every instance and set while any list is open, so only one drop-down can be open
	/// at a time.
	/// </summary>
	public static bool BoxActive = false;
	private Color disabledColor = new Color(1f, 1f, 1f, 2f);
	private Rect rect;
	private GUIStyle style;

	public ComboBox(Rect rect, string[] content, GUIStyle style, string startText = "")
	{		
		this.rect = rect;
		this.content = content;		
		this.style = style;
		this.startText = startText;

		// With no start text there is nothing to show for index -1, so the first entry is
		// preselected.
		if (startText == string.Empty)
			index = 0;
	}
	public int Index
	{
		get { return index; }
		set { index = value; }
	}
	public string StartText
	{
		set { startText = value; }
	}
	public Rect Rect
	{
		set{rect = value;}
	}
	public int Show()
	{
		var closeDropDown = false;
		var id = GUIUtility.GetControlID(FocusType.Passive);

		// The event type is read before any control draws, so the mouse-up that picks a grid entry
		// still reaches SelectionGrid before the list is closed below.
		if (Event.current.GetTypeForControl(id) == EventType.MouseUp)
		{
			if (active)
			{
				closeDropDown = true;
			}
		}

		if (BoxActive && !active)
		{
			GUI.enabled = false;
			GUI.color = disabledColor;
		}	

		// An index of -1 shows the start text instead of an entry.
		if (GUI.Button(rect, content != null && index >= 0 ? content[index] : startText))
		{
			active = true;
			BoxActive = true;
		}
			
		// Resetting here means the open list and any later controls draw enabled and untinted.
		GUI.enabled = true;
		GUI.color = Color.white;

		if (active && content != null && content.Length > 0)
		{         
			// Every row is as tall as the first entry under the style, and the list starts one row
			// below the button's top. With a row height of 20 and 5 entries, the list starts at
			// rect.y + 20 and is 100 high.
			var listRect = new Rect(rect.x, rect.y + style.CalcHeight(new GUIContent(content[0]), 1), rect.width, style.CalcHeight(new GUIContent(content[0]), 1) * content.Length);
			GUI.Box(listRect, string.Empty);

			index = GUI.SelectionGrid(listRect, index, content, 1, style);
		}

		if (closeDropDown)
		{
			active = false;
			BoxActive = false;	
		}

		return index;		
	}
}
