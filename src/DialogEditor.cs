using System.Collections.Generic;
using UnityEngine;

public class DialogEditor : MonoBehaviour {

	#region Variables - GUI and Funcionality

	// Contains information of each emotion for the comboboxes.
	private string[] emotions;

	/// <summary>
	/// Layout units are in pixels. Each line advances verticleSpace and each indent level shifts
	/// right by indentSpace.
	/// </summary>
	private int offsetLeft = 5;
	private int offsetTop = 6;
	private int indentSpace = 27;
	private int verticleSpace = 28;
	private int lines;
	private int indents;
	private Rect rectangle = new Rect(0, 0, 0, 0);
	private bool scrollBar = false;
	private Vector2 scrollPosition = Vector2.zero;
	private int scrollOffset = 16;
	private GUIStyle comboBoxStyle;
	/// <summary>
	/// Alpha 2 is outside the usual 0 to 1 range, so the tint does not fade disabled controls.
	/// </summary>
	private Color disabledColor = new Color(1, 1, 1, 2F);
	private Texture2D currentTex;

	// Assigned rectangles for editor elements.
	private Dictionary<string, Rect> rectangles = new Dictionary<string, Rect>();

	// Link keyword to a texture for each color you would want to use for the background.
	private Dictionary<string, Texture2D> colorTextures = new Dictionary<string, Texture2D>();

	#endregion

	#region Variables - References

	// References the selected dialog file currently being edited.
	DialogEditorFile selectedDialogFile { get { return Manager<DialogEditorManager>.Instance.SelectedDialogFile; } }

	#endregion

	#region Methods - Initialize and Setup

	/// <summary>
	/// Will initialize the dialog editor.
	/// </summary>
	public void Initialize() {
		// Order matters. Styles read the textures, and the combo boxes built in CreateDialogFile
		// use the emotions, rectangles and style.
		this.InitTextures();
		this.InitGUIStyles();
		this.InitEmotions();
		this.InitRectangles();

		this.CreateDialogFile();
	}

	private void InitTextures() {
		this.colorTextures.Add("WHITE", this.GetColorTexture(new Color(1, 1, 1, 0.8F)));
		this.colorTextures.Add("GREY", this.GetColorTexture(new Color(0.4F, 0.4F, 0.4F, 0.8F)));
		this.colorTextures.Add("BLACK", this.GetColorTexture(new Color(0, 0, 0, 0.8F)));
		this.colorTextures.Add("BACKGROUND_LIGHT", this.GetColorTexture(new Color(0.6F, 0.6F, 0.6F, 1F)));
		this.colorTextures.Add("BACKGROUND_DARK", this.GetColorTexture(new Color(0.5F, 0.5F, 0.5F, 1F)));
	}

	private Texture2D GetColorTexture(Color color) {
		// A 1x1 texture stretched by DrawTexture gives a solid fill of the colour.
		Texture2D tex = new Texture2D(1, 1);
		tex.SetPixels(new Color[1] { color });
		tex.Apply();

		return tex;
	}

	/// <summary>
	/// Set some custom GUIStyles, easier to center content within a GUI.Button.
	/// </summary>
	private void InitGUIStyles() {
		int padVertical = 4;
		int padHoritontal = 4;

		// Custom style for comboboxes, otherwise the text will be black and hard to see.
		this.comboBoxStyle = new GUIStyle();
		this.comboBoxStyle.normal.textColor = Color.white;
		this.comboBoxStyle.normal.background = this.colorTextures["GREY"];
		this.comboBoxStyle.hover.background = this.colorTextures["WHITE"];
		this.comboBoxStyle.onHover.background = this.colorTextures["WHITE"];
		this.comboBoxStyle.padding.bottom = padVertical;
		this.comboBoxStyle.padding.top = padVertical;
		this.comboBoxStyle.padding.right = padHoritontal;
		this.comboBoxStyle.padding.left = padHoritontal;

	}

	private void InitEmotions() {
		List<string> emotions = new List<string>();
		emotions.Add("No emotion");
		// "No emotion" sits at index 0, so combo box index n maps to enum name n-1.
		emotions.AddRange(System.Enum.GetNames(typeof(Dialog.Emotions)));

		this.emotions = emotions.ToArray();
	}

	/// <summary>
	/// Initializes the rectangles that be assigned as spaces for certain GUI elements.
	/// </summary>
	private void InitRectangles() {
		// Only the width and height are used. Positions come from the offsets passed to Rectangle.
		this.rectangles.Add("NEW", new Rect(0, 0, 100, 22));
		this.rectangles.Add("LOAD", new Rect(0, 0, 100, 22));
		this.rectangles.Add("SAVE", new Rect(0, 0, 100, 22));
		this.rectangles.Add("MAIL", new Rect(0, 0, 210, 22));
		this.rectangles.Add("NPC_TYPE", new Rect(0, 0, 110, 22));
		this.rectangles.Add("DIALOG_TYPE", new Rect(0, 0, 110, 22));
		this.rectangles.Add("ADD_OBJECTIVE", new Rect(0, 0, 100, 22));
		this.rectangles.Add("OBJECTIVE", new Rect(0, 0, 110, 22));
		this.rectangles.Add("DIALOG_ID", new Rect(0, 0, 300, 22));
		this.rectangles.Add("DIALOG_LINE_ID", new Rect(0, 0, 100, 22));
		this.rectangles.Add("DIALOG_LINE", new Rect(0, 0, 400, 52));
		this.rectangles.Add("ANSWER", new Rect(0, 0, 140, 22));
		this.rectangles.Add("ADD_LINE", new Rect(0, 0, 60, 22));
		this.rectangles.Add("ADD_QUESTION", new Rect(0, 0, 90, 22));
		this.rectangles.Add("ADD_ANSWER", new Rect(0, 0, 80, 22));
		this.rectangles.Add("ADD_ANSWER_LINE", new Rect(0, 0, 110, 22));
		this.rectangles.Add("EMOTION", new Rect(0, 0, 110, 22));
		this.rectangles.Add("REMOVE", new Rect(0, 0, 22, 22));
	}

	#endregion

	#region OnGUI

	void OnGUI() {

		if(this.selectedDialogFile == null) {
			// Not assigned.
			return;
		}

		this.GUISkinSettings();

		// Determines if scroll bar is needed or not.
		this.scrollBar = false;
		// OffsetTop still holds the previous frame's final height, so the scroll bar decision lags
		// by one frame.
		if(this.OffsetTop >= Screen.height) {
			this.scrollBar = true;
		}

		// The previous frame's content height sets the scroll view's content rectangle for this
		// frame.
		int tempOffsetTop = this.OffsetTop;

		// Used to reset several variables that helps determine layout for GUI elements.
		this.Reset();

		// Handles data such as Load, Save and Create new dialog file.
		this.DataHandling();

		// Start a scroll view.
		this.scrollPosition = GUI.BeginScrollView(
			new Rect(0, this.OffsetTop - 3, Screen.width, Screen.height - this.OffsetTop),
			this.scrollPosition,
			new Rect(0, 0, Screen.width - this.scrollOffset, tempOffsetTop));

		// Reset again, this needs to be done for the GUI to work properly.
		this.Reset();

		// GUI elements that handle the information of a Dialog, such as type of dialog and NPC-related stuff.
		this.DialogSettings();

		// Everything that needs to be done with conversations that exists in the specific Dialog File.
		this.ConversationsData();

		// Some comboboxes are drawn as last.
		this.selectedDialogFile.HandleComboBoxes();

		// This adds 250 pixels of slack at the bottom, which is stored for use by the next frame.
		this.offsetTop += 250;

		GUI.EndScrollView();
	}

	/// <summary>
	/// Sets some settings for the GUI skin, such as text wrap.
	/// </summary>
	private void GUISkinSettings() {
		GUI.skin.box.alignment = TextAnchor.UpperLeft;
		GUI.skin.button.alignment = TextAnchor.UpperLeft;
		GUI.skin.textArea.wordWrap = true;
	}

	/// <summary>
	/// Draws the elements related to dialog data, such as load, save and create file.
	/// </summary>
	private void DataHandling() {
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		this.Seperate();
		if(this.Button(this.Rectangle(this.rectangles["NEW"], this.OffsetLeft, this.OffsetTop), "New")) {
			this.CreateDialogFile();
		}
		// Rectangle overwrites the shared field, so this.rectangle here still holds the "New"
		// button's bounds.
		if(this.Button(this.Rectangle(this.rectangles["LOAD"], (int)this.rectangle.xMax + 5, (int)this.rectangle.y), "Load")) {
			this.OpenDialogFile();
		}
		// Save is anchored to the right edge with a 5 pixel margin.
		if(this.Button(this.Rectangle(this.rectangles["SAVE"], Mathf.RoundToInt(Screen.width - 5 - this.rectangles["SAVE"].width), (int)this.rectangle.y), "Save")) {
			this.SaveDialogFile();
		}
		GUI.skin.button.alignment = TextAnchor.UpperLeft;
		this.Break();
		this.Seperate();
	}

	private void IncreaseIndent() {
		this.indents++;
	}

	private void DecreaseIndent() {
		this.indents--;
	}

	private void AddBackground(bool switchTex = true, int heightFactor = 1) {
		// The -3 lines the strip up with controls that are drawn at OffsetTop.
		GUI.DrawTexture(new Rect(0f, this.OffsetTop - 3, Screen.width, this.verticleSpace * heightFactor),  this.currentTex);
		if(switchTex) {
			this.currentTex = this.currentTex == this.colorTextures["BACKGROUND_LIGHT"] ? this.colorTextures["BACKGROUND_DARK"] : this.colorTextures["BACKGROUND_LIGHT"];
		}
	}

	/// <summary>
	/// Breaks the line, continue on the next one.
	/// </summary>
	private void Break() {
		this.lines++;
	}

	/// <summary>
	/// Adds an offset after a seperator line.
	/// </summary>
	private void Seperate(bool showLine = true) {
		if(showLine) {
			GUI.DrawTexture(new Rect(0f, this.OffsetTop, Screen.width, 1f), this.colorTextures["BLACK"]);
		}
		// This permanently shifts every later OffsetTop by 6 pixels.
		this.offsetTop += 6;
	}

	/// <summary>
	/// Resets variables that monitors layout placement.
	/// </summary>
	private void Reset() {
		this.currentTex = this.colorTextures["BACKGROUND_LIGHT"];
		this.lines = 0;
		this.indents = 0;
		this.offsetTop = 6;
	}

	/// <summary>
	/// Handles whether a GUI element is enabled or disabled.
	/// </summary>
	/// <param name="enable">If <c>true</c> enable; otherwise disable.</param>
	private void EnableGUI(bool enable) {
		if(enable) {
			GUI.enabled = true;
			GUI.color = Color.white;
		}
		else {
			GUI.enabled = false;
			GUI.color = this.disabledColor;
		}
	}

	/// <summary>
	/// Edits a rectangle and changes its values, later the rectangle will be returned.
	/// </summary>
	/// <param name="baseRect">The initial rectangle.</param>
	/// <param name="x">How much should the X-value be changed.</param>
	/// <param name="y">How much should the Y-value be changed.</param>
	/// <param name="width">How much should the width-value be changed.</param>
	/// <param name="height">How much should the height-value be cahnged.</param>
	private Rect Rectangle(Rect baseRect, int x, int y, int width = 0, int height = 0) {
		// This always mutates and returns the one shared field, so the next call can read the
		// previous element's xMax and y.
		this.rectangle.x = baseRect.x + x;
		this.rectangle.y = baseRect.y + y;
		this.rectangle.width = baseRect.width + width;
		this.rectangle.height = baseRect.height + height;

		return this.rectangle;
	}

	/// <summary>
	/// Determines the offset to the left.
	/// </summary>
	/// <value>The offset to the left.</value>
	private int OffsetLeft {
		get { return this.offsetLeft + (this.indentSpace * this.indents); }
	}

	/// <summary>
	/// Determines the offset to the right.
	/// </summary>
	/// <value>The offset to the right.</value>
	/// <param name="width">The width of the GUI element.</param>
	private int OffsetRight (float width) {
		// The scroll bar width is reserved only when the scroll bar is shown.
		return Screen.width - (this.offsetLeft + (int)width + (this.scrollBar ? this.scrollOffset : 0));
	}

	/// <summary>
	/// Determines the offset at the top.
	/// </summary>
	/// <value>The offset at the top.</value>
	private int OffsetTop {
		get { return this.offsetTop + (this.verticleSpace * this.lines); }
	}

	/// <summary>
	/// Draws a GUI.Button and checks if it shoudl be enabled or not.
	/// </summary>
	/// <param name="rect">Rectangle used to calculate size and position of the button.</param>
	/// <param name="content">The text that the button will display.</param>
	private bool Button(Rect rect, string content) {

		// Special rule for comboboxes.
		if(ComboBox.BoxActive) {
			this.EnableGUI(false);
		}

		if(GUI.Button(rect, content)) {
			return true;
		}

		this.EnableGUI(true);
		return false;
	}

	/// <summary>
	/// A simple handle for how a conversation, or all conversations in a dialog, will be displayed.
	/// </summary>
	private void ConversationsData() {
		this.ConversationData(0, DialogData.DialogDataTypes.Dialog, this.selectedDialogFile.BaseDialog);
		if(this.selectedDialogFile.DialogType == Dialog.DialogTypes.Quest) {
			// CompleteDialogs and IncompleteDialogs must hold at least DialogParts entries, or
			// indexing throws.
			for(int i = 0; i < this.selectedDialogFile.DialogParts; i++) {
				this.ConversationData(i, DialogData.DialogDataTypes.Complete, this.selectedDialogFile.CompleteDialogs[i]);
				this.ConversationData(i, DialogData.DialogDataTypes.Incomplete, this.selectedDialogFile.IncompleteDialogs[i]);
			}
		}
	}

	/// <summary>
	/// Draws information about a conversation in a Dialog, this include id, text and options.
	/// </summary>
	/// <param name="index">Index for a conversation, used in some special scenario's where one dialog should have more than one piece of dialog, for instance quest dialogs.</param>
	/// <param name="type">Determines what kind of dialog id should be created.</param>
	/// <param name="conversation">  Information about what to show of the conversation, each Dialog consists of atleast three conversations, Base, Complete, Incomplete.</param>
	private void ConversationData(int index, DialogData.DialogDataTypes type, DialogEditorConversation conversation) {
		// The part number is added only when there is more than one part. For example, Id "npc",
		// part index 1, with 3 parts gives "npc2_Complete", and the Dialog type gives "npc_Base".
		string dialogId = string.Format("{0}{1}_{2}", this.selectedDialogFile.Id, this.selectedDialogFile.DialogParts > 1 ? (index + 1).ToString() : string.Empty, type == DialogData.DialogDataTypes.Dialog ? "Base" : type.ToString());

		this.AddBackground(true, 1);
		if(this.Button(this.Rectangle(this.rectangles["DIALOG_ID"], this.OffsetLeft, this.OffsetTop), dialogId)) {
			conversation.FoldOut = !conversation.FoldOut;
		}

		this.Break();
		if(conversation.FoldOut) {
			this.ShowLines(this.rectangles["DIALOG_LINE"], conversation);
		}
	}

	private void AddLine(Rect rect, DialogEditorConversation conversation, int index) {
		if(this.Button(rect, "Add line")) {
			conversation.InsertLine(index, DialogEditorLine.Types.Line);
			conversation.InitializeComboBoxes(this.rectangles, this.emotions, this.comboBoxStyle);
		}
	}

	private void AddQuestion(Rect rect, DialogEditorConversation conversation, int index) {
		if(this.Button(rect, "Add question")) {
			conversation.InsertLine(index, DialogEditorLine.Types.Question);
			conversation.InitializeComboBoxes(this.rectangles, this.emotions, this.comboBoxStyle);
		}
	}

	private void AddAnswer(Rect rect, DialogEditorConversation conversation, int index) {
		if(this.Button(rect, "Add answer")) {
			conversation.InsertLine(index, DialogEditorLine.Types.Answer);
			conversation.InitializeComboBoxes(this.rectangles, this.emotions, this.comboBoxStyle);
		}
	}

	private void AddAnswerLine(Rect rect, DialogEditorConversation conversation, int index) {
		if(this.Button(rect, "Add answer line")) {
			conversation.InsertLine(index, DialogEditorLine.Types.AnswerLine);
			conversation.InitializeComboBoxes(this.rectangles, this.emotions, this.comboBoxStyle);
		}
	}

	private bool RemoveLine(Rect rect, DialogEditorConversation conversation, int index) {
		if(this.Button(rect, "X")) {
			// This removes by object rather than by index, so duplicate references would take out
			// the first match.
			conversation.RemoveLine (conversation.Lines[index]);
			return true;
		}

		return false;
	}

	private void ShowLines(Rect rect, DialogEditorConversation conversation) {
		this.IncreaseIndent();
		this.AddBackground();
		this.AddLine(this.Rectangle(this.rectangles["ADD_LINE"], this.OffsetLeft, this.OffsetTop), conversation, 0);
		this.AddQuestion(this.Rectangle(this.rectangles["ADD_QUESTION"], (int)this.rectangle.xMax + 5, (int)this.rectangle.y), conversation, 0);
		this.Break();

		if(conversation.Lines.IsFilled()) {

			// Useful for descending the indentation at some point. Also for keeping track of available answers and answer lines.
			int currentIndent = 0;
			int answers = 0;
			int answerLines = 0;

			for(int i = 0; i < conversation.Lines.Count; i++) {

				if(conversation.Lines[i].Type == DialogEditorLine.Types.Line) {
					// The colour flips at the start of each new Line block, so the blocks
					// alternate shade.
					if(i > 0 && conversation.Lines[i - 1].Type != DialogEditorLine.Types.Line) {
						this.currentTex = this.currentTex == this.colorTextures["BACKGROUND_LIGHT"]
							? this.colorTextures["BACKGROUND_DARK"] : this.colorTextures["BACKGROUND_LIGHT"];
					}

					this.AddBackground(true, 3);
				}
				else {
					if(i > 0 && conversation.Lines[i].Type == DialogEditorLine.Types.Question && conversation.Lines[i-1].Type != DialogEditorLine.Types.Line) {
						this.currentTex = this.currentTex == this.colorTextures["BACKGROUND_LIGHT"]
							? this.colorTextures["BACKGROUND_DARK"] : this.colorTextures["BACKGROUND_LIGHT"];
					}

					this.AddBackground(false, conversation.Lines[i].Type == DialogEditorLine.Types.Answer ? 1 : 3);
				}


				if(i > 0) {
					// Line types are ordered, and moving to a higher type indents once. Beyond
					// Question, each step deeper adds one level.
					if(conversation.Lines[i].Type > conversation.Lines[i - 1].Type) {

						// Increase indentation.
						if(conversation.Lines[i].Type > DialogEditorLine.Types.Question) {

							this.IncreaseIndent();
							currentIndent++;
						}
					}
					else if(conversation.Lines[i].Type < conversation.Lines[i - 1].Type) {
						// Moving to a lower type outdents by the gap between the two types. The
						// gap is capped so the depth never goes below the indents this loop added.
						for(int j = 0; j < conversation.Lines[i - 1].Type - conversation.Lines[i].Type; j++) {
							// Decrease indentation.
							this.DecreaseIndent();
							currentIndent--;
							if(currentIndent <= 0) {
								break;
							}
						}
					}
				}

				// Remove stays locked while a question has two or fewer answers, which keeps the
				// minimum. The 2 and the 4 below are literals, not MinimumAnswers or
				// MaximumAnswers.
				if(conversation.Lines[i].Type == DialogEditorLine.Types.Answer && answers <= 2) {
					this.EnableGUI(false);
				}

				// The last answer line under an answer cannot be removed.
				if(conversation.Lines[i].Type == DialogEditorLine.Types.AnswerLine && answerLines <= 1) {
					this.EnableGUI(false);
				}

				if(RemoveLine(this.Rectangle(this.rectangles["REMOVE"], this.OffsetLeft, this.OffsetTop), conversation, i)) {
					// The list shrank, so stepping i back keeps the next line from being skipped
					// this frame.
					i--;
					continue;
				}

				this.EnableGUI(true);

				// Special rule for comboboxes.
				if(ComboBox.BoxActive) {
					this.EnableGUI(false);
				}

				conversation.Lines[i].Id = GUI.TextArea(this.Rectangle(this.rectangles["DIALOG_LINE_ID"], (int)this.rectangle.xMax + 5, this.OffsetTop), conversation.Lines[i].Id);

				if(conversation.Lines[i].Type != DialogEditorLine.Types.Answer) {
					conversation.Lines[i].Line = GUI.TextArea(this.Rectangle(rect, (int)this.rectangle.xMax + 5, this.OffsetTop), conversation.Lines[i].Line);
				}
				else {
					conversation.Lines[i].Line = GUI.TextArea(this.Rectangle(this.rectangles["ANSWER"], (int)this.rectangle.xMax + 5, this.OffsetTop), conversation.Lines[i].Line);
				}

				this.EnableGUI(true);

				if(conversation.Lines[i].Type != DialogEditorLine.Types.Answer) {
					conversation.Lines[i].playerEmotionBox.Rect = this.Rectangle(this.rectangles["EMOTION"], (int)this.rectangle.xMax + 5, (int)this.rectangle.y);
					// Player and NPC emotion boxes sit on two rows, so non-answer lines take three
					// rows.
					this.Break();
					conversation.Lines[i].npcEmotionBox.Rect = this.Rectangle(this.rectangles["EMOTION"], (int)this.rectangle.x, this.OffsetTop);
				}
				else {
					conversation.Lines[i].answerTypeBox.Rect = this.Rectangle(this.rectangles["EMOTION"], (int)this.rectangle.xMax + 5, (int)this.rectangle.y);
				}

				switch(conversation.Lines[i].Type) {
					case DialogEditorLine.Types.Line:
					this.Break();
					this.AddLine(this.Rectangle(this.rectangles["ADD_LINE"], this.OffsetLeft + (int)this.rectangles["REMOVE"].width + 5, this.OffsetTop), conversation, i + 1);
					this.AddQuestion(this.Rectangle(this.rectangles["ADD_QUESTION"], (int)rectangle.xMax + 5, (int)rectangle.y), conversation, i + 1);
					break;

					case DialogEditorLine.Types.Question:
					this.Break();

					// Lock add answer button if it exceeds the maximum limit.
					answers = conversation.NumberOfAnswers(i);
					if(answers >= 4) {
						this.EnableGUI(false);
					}

					this.AddAnswer(this.Rectangle(this.rectangles["ADD_ANSWER"], this.OffsetLeft + (int)this.rectangles["REMOVE"].width + 5, this.OffsetTop), conversation, i + 1);
					this.EnableGUI(true);
					break;

					case DialogEditorLine.Types.Answer:
					// NumberOfAnswerLines seems to return an end index, and subtracting i+1 turns
					// it into a count.
					answerLines = conversation.NumberOfAnswerLines(i) - (i + 1);
					break;

					case DialogEditorLine.Types.AnswerLine:
					this.Break();
					this.AddAnswerLine(this.Rectangle(this.rectangles["ADD_ANSWER_LINE"], this.OffsetLeft + (int)this.rectangles["REMOVE"].width + 5, this.OffsetTop), conversation, i + 1);

					// After the final answer line, indentation goes back to zero so "add line" and
					// "add question" return to top level.
					if(i >= conversation.Lines.Count - 1) {
						this.Break();

						// Each pass decrements indents while the condition re-reads it, so this
						// loop removes only about half the levels. The final DecreaseIndent
						// handles only one level.
						for(int j = 0; j < this.indents; j++) {
							// Decrease indentation.
							this.DecreaseIndent();
						}

						this.AddLine(this.Rectangle(this.rectangles["ADD_LINE"], this.OffsetLeft, this.OffsetTop), conversation, i + 1);
						this.AddQuestion(this.Rectangle(this.rectangles["ADD_QUESTION"], (int)rectangle.xMax + 5, (int)rectangle.y), conversation, i + 1);
					}
					break;
				}

				this.Break();
			}
		}

		this.Seperate();
		this.DecreaseIndent();
	}

	/// <summary>
	/// Draws GUI elements that handles the Dialog type and NPC Id and Sprite.
	/// </summary>
	private void DialogSettings() {

		this.AddBackground();

		// Special rule for comboboxes.
		if(ComboBox.BoxActive) {
			this.EnableGUI(false);
		}

		this.selectedDialogFile.Id = GUI.TextField(this.Rectangle(this.rectangles["DIALOG_ID"], this.OffsetLeft, this.OffsetTop), this.selectedDialogFile.Id);
		this.EnableGUI(true);

		this.selectedDialogFile.npcTypeBox.Rect = this.Rectangle(this.rectangles["NPC_TYPE"], (int)this.rectangle.xMax + 5, (int)this.rectangle.y);

		this.Break();
		this.Seperate();

		this.AddBackground();
		this.selectedDialogFile.dialogTypeBox.Rect = this.Rectangle(this.rectangles["DIALOG_TYPE"], this.OffsetLeft, this.OffsetTop);

		if(this.selectedDialogFile.DialogType == Dialog.DialogTypes.Quest) {
			int parts = this.selectedDialogFile.DialogParts;
			string dialogParts = GUI.TextField(this.Rectangle(this.rectangles["DIALOG_ID"], (int)rectangle.xMax + 5, this.OffsetTop), this.selectedDialogFile.DialogParts.ToString());
			// Unparsable text sets parts to 0, since TryParse writes 0 on failure, and this
			// overwrites the preset value.
			int.TryParse(dialogParts, out parts);
			this.selectedDialogFile.DialogParts = parts;
		}

		this.Break();
		this.Seperate();
	}

	/// <summary>
	/// Handles a button event call for creating a new file.
	/// </summary>
	public void CreateDialogFile() {
		// Single-file mode closes the previous selection, so this editor only ever has one file
		// open.
		Manager<DialogEditorManager>.Instance.CreateDialogFile(true);

		// Initializes comboboxes for the newly created Dialog File.
		this.selectedDialogFile.InitializeComboBoxes (this.rectangles, this.emotions, this.comboBoxStyle);
	}

	/// <summary>
	/// Handles a button event call for opening a file.
	/// </summary>
	public void OpenDialogFile() {
		// The handler is expected on a component of this same GameObject, and it should later call
		// OpenFile with the chosen path.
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
		// Combo boxes must be rebuilt because the loaded file is a new instance with no boxes.
		Manager<DialogEditorManager>.Instance.OpenDialogFile(path, true);

		// Initializes comboboxes for the newly created Dialog File.
		this.selectedDialogFile.InitializeComboBoxes(this.rectangles, this.emotions, this.comboBoxStyle);
	}

	/// <summary>
	/// Call after having chosen a file path.
	/// </summary>
	public void SaveFile (string path) {
		Manager<DialogEditorManager>.Instance.SaveDialogFile(path);
	}

	#endregion
}
