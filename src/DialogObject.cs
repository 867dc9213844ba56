using UnityEngine;

public class DialogObject : ScrollViewObject <DialogObject> {

	#region Variables

	private DialogEditorFile dialogFile;

	#endregion

	#region Accessors

	/// <summary>
	/// Returns the dialog file.
	/// </summary>
	/// <value>The dialog file.</value>
	public DialogEditorFile DialogFile {
		get { return this.dialogFile; }
	}

	#endregion

	#region Methods

	public override void Disable ()
	{
		base.Disable ();
		// Reset clears the file reference so a pooled object does not keep its old file when
		// reused.
		this.Reset();
	}

	/// <summary>
	/// Updates the information of the display, based on the given information.
	/// </summary>
	/// <param name="dialogFile">Dialog file.</param>
	public void UpdateInformation(DialogEditorFile dialogFile) {
		// Passing the same file again does nothing.
		if(this.dialogFile != dialogFile) {
			this.dialogFile = dialogFile;

			if(dialogFile != null) {

			}
		}
	}

	/// <summary>
	/// Highlights the control thats currently selected.
	/// </summary>
	/// <param name="isSelected">If <c>true</c>; is selected, otherwise <c>false</c>, not selected.</param>
	public void UpdateSelected(bool isSelected) {
		// This requires a cached transform named "Selected", or the lookup throws.
		this.cachedTransforms["Selected"].gameObject.SetActive(isSelected);
	}

	/// <summary>
	/// Resets this instance.
	/// </summary>
	public override void Reset() {
		base.Reset();
		this.dialogFile = null;
	}

	#endregion
}
