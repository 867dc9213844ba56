using Prime31;
using UnityEngine;

public class DialogEditorMenu : Menu {

	#region Methods

	public override void InitializeBase() {
		base.InitializeBase();
	}

	/// <summary>
	/// Selects a dialog files, which means that the dialog file will be edited.
	/// </summary>
	/// <param name="file">File.</param>
	/// <param name="updateScrollViewList">If set to <c>true</c> update scroll view list.</param>
	public void SelectDialogFile(DialogEditorFile file, bool updateScrollViewList = false) {
		if(Manager<DialogEditorManager>.Instance.SelectedDialogFile != file) {
			// Deselect runs before the selection changes and select runs after, so the old and new
			// entries each get one highlight update.
			this.UpdateSelectedDialogFile(false);
			Manager<DialogEditorManager>.Instance.SelectDialogFile(file);
			this.UpdateSelectedDialogFile(true);
		}

		if(updateScrollViewList) {
			this.UpdateScrollViewList();
		}
	}

	private void UpdateSelectedDialogFile(bool isSelected) {

	}

	/// <summary>
	/// Closes a dialog file.
	/// </summary>
	/// <param name="file">File to close.</param>
	public void CloseDialogFile(DialogEditorFile file) {
		if(file != null) {
			Manager<DialogEditorManager>.Instance.CloseDialogFile(file);

			// If the closed dialog file was the one selected...
			if(Manager<DialogEditorManager>.Instance.SelectedDialogFile == file) {

				// Select another dialog file, if there still is open dialog files, otherwise close the dialog editor.
				this.SelectDialogFile(Manager<DialogEditorManager>.Instance.FindDialogFile, true);
			}
		}
	}

	private void AddDialogFileToList(DialogEditorFile openDialogFile) {
	}

	public void UpdateScrollViewList() {

	}

	/// <summary>
	/// Handles a button event call for creating a new file.
	/// </summary>
	public void CreateDialogFile() {
		// Unlike the in-scene editor, this calls without single-file mode, so earlier files stay
		// open.
		this.SelectDialogFile(Manager<DialogEditorManager>.Instance.CreateDialogFile(), true);
	}

	/// <summary>
	/// Handles a button event call for opening a file.
	/// </summary>
	public void OpenDialogFile() {
		this.SendMessage("OpenFileWindow");
	}

	/// <summary>
	/// Handles a button event call for saving a file.
	/// </summary>
	public void SaveDialogFile() {
		this.SendMessage("SaveFileWindow");
	}

	#endregion

	#region Methods - Browsers

	/// <summary>
	/// Call after having chosen a file path.
	/// </summary>
	public void OpenFile (string path) {
		// Single-file mode is off, so the loaded file is appended and then explicitly selected as
		// Last().
		Manager<DialogEditorManager>.Instance.OpenDialogFile(path);
		// If the path was empty, nothing was loaded, and the previous last file is selected
		// instead.
		this.SelectDialogFile(Manager<DialogEditorManager>.Instance.OpenDialogFiles.Last(), true);
	}

	/// <summary>
	/// Call after having chosen a file path.
	/// </summary>
	public void SaveFile (string path) {
		Manager<DialogEditorManager>.Instance.SaveDialogFile(path);
	}

	#endregion
}
