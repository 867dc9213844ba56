// Stands in for NGUI's UIInput: a text field whose value shows in its label, with change and submit lists.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text field. The host types by setting value and presses enter by calling Submit; being
/// selected means being UICamera's selected object.
/// </summary>
public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The label that shows the text.
	/// </summary>
	public UILabel label;

	/// <summary>
	/// Run after the value changes.
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>
	/// Run when the text is submitted.
	/// </summary>
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] private string mValue = "";

	/// <summary>
	/// The typed text; setting it shows it in the label and runs onChange.
	/// </summary>
	public string value
	{
		get { return this.mValue; }
		set
		{
			string text = value ?? "";
			if (this.mValue != text)
			{
				this.mValue = text;
				if (this.label != null)
				{
					this.label.text = text;
				}
				EventDelegate.Execute(this.onChange);
			}
		}
	}

	/// <summary>
	/// Whether the field has the keyboard focus.
	/// </summary>
	public bool isSelected
	{
		get { return UICamera.selectedObject == this.gameObject; }
		set
		{
			if (value)
			{
				UICamera.selectedObject = this.gameObject;
			}
			else if (UICamera.selectedObject == this.gameObject)
			{
				UICamera.selectedObject = null;
			}
		}
	}

	/// <summary>
	/// Takes the keyboard focus away from the field.
	/// </summary>
	public void RemoveFocus()
	{
		this.isSelected = false;
	}

	/// <summary>
	/// Submits the text: runs onSubmit while the field is active.
	/// </summary>
	public void Submit()
	{
		if (this.enabled && this.gameObject.activeInHierarchy)
		{
			EventDelegate.Execute(this.onSubmit);
		}
	}
}
