using System.Collections.Generic;
using UnityEngine;
using Prime31;
using System.IO;

public class DialogEditorManager : Manager<DialogEditorManager> {

	#region Variables

	[SerializeField]
	private int minimumAnswers = 2;
	[SerializeField]
	private int maximumAnswers = 4;
	[SerializeField]
	private string fileExtension = ".txt";

	/// <summary>
	/// A list of dialog files that are currently opened and ready for edit.
	/// </summary>
	private List<DialogEditorFile> openDialogFiles = new List<DialogEditorFile>();

	/// <summary>
	/// The currently selected dialog file.
	/// </summary>
	private DialogEditorFile selectedDialogFile;

	#endregion

	#region Accessors

	/// <summary>
	/// Sets and returns the minimum amount of answers allowed to be created in the Dialog Editor.
	/// </summary>
	/// <value>The minimum amount of answers allowed to be created in the Dialog Editor.</value>
	public int MinimumAnswers {
		get { return this.minimumAnswers; }
		set { this.minimumAnswers = value; }
	}

	/// <summary>
	/// Sets and returns the maximum amount of answers allowed to be created in the Dialog Editor.
	/// </summary>
	/// <value>The maximum amount of answers allowed to be created in the Dialog Editor.</value>
	public int MaximumAnswers {
		get { return this.maximumAnswers; }
		set { this.maximumAnswers = value; }
	}

	/// <summary>
	/// A list of dialog files that are currently opened and ready for edit.
	/// </summary>
	/// <value>The open dialog files list.</value>
	public List<DialogEditorFile> OpenDialogFiles {
		get { return this.openDialogFiles; }
	}

	/// <summary>
	/// The currently selected dialog file.
	/// </summary>
	/// <value>The currently selected dialog file.</value>
	public DialogEditorFile SelectedDialogFile {
		get { return this.selectedDialogFile; }
	}


	/// <summary>
	/// Checks if we have any open dialog files.
	/// </summary>
	/// <value>The find dialog file.</value>
	public DialogEditorFile FindDialogFile {
		get { return this.openDialogFiles.IsFilled () ? this.openDialogFiles.First () : null; }
	}

	#endregion

	#region Inheriting Monobehaviour Methods

	private void Start() {

		// To do this in code only for the test scene.
		this.Initialize();

		// Managers named here get Initialize before every other child of "Managers", so the rest
		// can rely on them being ready.
		string[] ignoreManagers = new string[] { "MenuManager" };
		Dictionary<string, Transform> managers = new Dictionary<string, Transform>();

		// Every child of the "Managers" object is keyed by its GameObject name, so two children
		// with the same name make Dictionary.Add throw.
		foreach(Transform transform in GameObject.Find("Managers").transform) {
			// This manager is skipped because it already ran Initialize above and must not run it
			// a second time.
			if(transform.name != "DialogEditorManager") {
				managers.Add(transform.name, transform);
			}
		}

		// Initialize the managers that are required first.
		this.InitializeManagers(managers, ignoreManagers);

		// Afterwards, initialize the remaining managers.
		this.InitializeManagers(managers);

		// Initialize the dialog editor.
		DialogEditor dialogEditor = GameObject.Find("Main Camera").GetComponent<DialogEditor>();
		dialogEditor.Initialize();
	}

	#endregion

	#region Methods

	public override void Initialize() {
		base.Initialize();

		// Necessary to load files.
		Json.useSimpleJson = true;
	}

	/// <summary>
	/// With ids, only those entries are initialized and then removed, so a later call without ids
	/// sees only the rest. A missing id is ignored. With no ids, every remaining entry is
	/// initialized and the dictionary is emptied.
	/// </summary>
	private void InitializeManagers(Dictionary<string, Transform> dictionary, params string[] ids) {
		if(ids.IsFilled()) {
			foreach(string id in ids) {
				if(dictionary.ContainsKey(id)) {
					dictionary[id].SendMessage("Initialize");
					dictionary.Remove(id);
				}
			}
		}
		else {
			foreach(KeyValuePair<string, Transform> kvp in dictionary) {
				kvp.Value.SendMessage("Initialize");
			}



			// The dictionary is cleared after the loop, because removing entries while enumerating
			// it would throw.
			dictionary.Clear();
		}
	}



	/// <summary>
	/// Creates a new dialog file and selects it when it is created.
	/// </summary>
	/// <param name="singleFile">Boolean for whether or not an upper limit of open files is set to 1.</param>
	public DialogEditorFile CreateDialogFile(bool singleFile = false) {

		// The new file goes at the end of the list, and HandleSingleFile and the return value both
		// rely on Last() being that file.
		this.openDialogFiles.Add(new DialogEditorFile());
		this.HandleSingleFile(singleFile);

		return this.openDialogFiles.Last();
	}

	/// <summary>
	/// Opens the dialog file with the at the file path, if it exists.
	/// </summary>
	public void OpenDialogFile(string path, bool singleFile = false) {
		if(!string.IsNullOrEmpty(path)) {
			// A path that does not exist makes StreamReader throw before anything is added. A null
			// or empty path (a cancelled browser) adds nothing and keeps the open files as they are.
			StreamReader sr = new StreamReader(path);
			this.ReadDialogFile(sr.ReadToEnd());
			sr.Close();

			HandleSingleFile(singleFile);
		}
	}

	/// <summary>
	/// In single-file mode the current selection is closed before the last file, the one just added,
	/// is selected. A null selection is ignored by CloseDialogFile.
	/// </summary>
	private void HandleSingleFile(bool singleFile = false) {
		if(singleFile) {

			// Close open files first.
			this.CloseDialogFile(this.selectedDialogFile);

			// Then, select the newly created file.
			this.SelectDialogFile(this.openDialogFiles.Last());
		}
	}

	/// <summary>
	/// Selects the dialog file as being the dialog file that is being edited.
	/// </summary>
	/// <param name="file">File.</param>
	public void SelectDialogFile(DialogEditorFile file) {
		if(this.selectedDialogFile != file) {
			this.selectedDialogFile = file;
		}
	}

	/// <summary>
	/// Reads the dialog file.
	/// </summary>
	private void ReadDialogFile(string fileData) {
		this.openDialogFiles.Add(new DialogEditorFile(fileData));
	}

	/// <summary>
	/// Saves a dialog file at the specified file path.
	/// </summary>
	/// <param name="path">Path to where the dialog file should be saved.</param>
	public void SaveDialogFile(string path) {
		if(!string.IsNullOrEmpty(path)) {
			// This is a substring test, not an end test, so "a.txt.bak" gets no extension and is
			// saved as it stands.
			if(!path.Contains(this.fileExtension)) {
				path += this.fileExtension;
			}
			StreamWriter sw = new StreamWriter(path);
			sw.Write(this.WriteDialogFile());
			sw.Flush();
			sw.Close();
		}
	}

	/// <summary>
	/// Converts the dialog file to a json-formatted string.
	/// </summary>
	/// <returns>The dialog file as a json formatted string.</returns>
	private string WriteDialogFile() {
		// Only the selected file is written, whichever file the caller means. A null selection
		// throws here.
		return this.selectedDialogFile.GetData().toJson();
	}

	public void CloseDialogFile(DialogEditorFile file) {
		if(file != null) {
			file.Close();
			// Remove leaves the selected reference as it is, so callers have to pick a new
			// selection themselves.
			this.openDialogFiles.Remove(file);
		}
	}

	#endregion
}
