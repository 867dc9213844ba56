/*
 * Unity IMGUI tool, run as a MonoBehaviour, for building dialog test data and reading or writing
 * it as a line-based text format. Each OnGUI pass resets a shared layout cursor (lines, indents,
 * offsetTop). It then draws the New/Load/Save header and, inside a scroll view, the dialog
 * settings, the quest objectives and the dialog entries. Combo boxes are drawn last so their lists
 * lie over the other controls. Objectives, objectiveTypes and the three entry lists are kept
 * index-aligned, and adding or removing an objective touches the same index in each. GetData
 * serialises this state, and SetData rebuilds it after Clear.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

// Deprecated dialog creator for dialogs test data
public class DialogCreator: MonoBehaviour
{
	/// <summary>
	/// Selects the dialog type; index 1 switches on quest objectives and the complete/incomplete
	/// entry lists throughout layout and save.
	/// </summary>
	ComboBox dialogType;
	Quest quest;
	ComboBox npcType;
	string dialogID = "DialogID";
	/// <summary>
	/// "No emotion" followed by the Dialog.Emotions names, so every emotion combo index is one
	/// higher than its enum value.
	/// </summary>
	string[] emotions;
	/// <summary>
	/// One entry per objective, kept parallel with completeEntries, incompleteEntries,
	/// objectiveTypes and quest.Objectives.
	/// </summary>
	List<DialogEntry> dialogEntries = new List<DialogEntry>();
	List<DialogEntry> completeEntries = new List<DialogEntry>();
	List<DialogEntry> incompleteEntries = new List<DialogEntry>();
	List<ComboBox> objectiveTypes = new List<ComboBox>();
	/// <summary>
	/// Number of rows placed so far in this pass; each row adds verticleSpace (28px) to OffsetTop.
	/// </summary>
	int lines;
	/// <summary>
	/// Current indent depth; each level adds indentSpace (27px) to OffsetLeft.
	/// </summary>
	int indents;
	bool scrollBar;
	int offsetLeft = 5;
	int offsetTop = 6;
	int indentSpace = 27;
	int verticleSpace = 28;
	/// <summary>
	/// Shared scratch rect written by Rectangle; later calls read its xMax and y to place the next
	/// control right of the previous one.
	/// </summary>
	Rect rectangle = new Rect(0, 0, 0, 0);
	Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Width kept free for the vertical scrollbar.
	/// </summary>
	int scrollOffset = 16;
	Color disabledColor = new Color(1f, 1f, 1f, 2f);
	GUIStyle comboBoxStyle;
	/// <summary>
	/// Only width and height matter here, since Rectangle adds the position to their zero x and y.
	/// </summary>
	Dictionary<string, Rect> rectangles = new Dictionary<string, Rect>();
	/// <summary>
	/// 1x1 textures stretched by GUI.DrawTexture to fill backgrounds and separator lines.
	/// </summary>
	Dictionary<string, Texture2D> colorTextures = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Background texture for the next row; AddBackground flips it between light and dark.
	/// </summary>
	Texture2D currentTex;

	private void Awake()
	{
		Debug.LogWarning("This version of the DialogCreator is deprecated. Use the DialogEditor scene located at [DialogEditor/Version 2.0/Scenes/DialogEditor.unity] instead.");
		// Textures must exist before InitGUIStyles reads them, and rectangles before New builds
		// combo boxes from them.
		InitTextures();
		InitGUIStyles();
		InitEmotions();
		InitRectangles();
		New();
	}

	private void InitTextures()
	{
		colorTextures.Add("WHITE", GetColorTexture(new Color(1f, 1f, 1f, 0.8f)));
		colorTextures.Add("GREY", GetColorTexture(new Color(0.4f, 0.4f, 0.4f, 0.8f)));
		colorTextures.Add("BLACK", GetColorTexture(new Color(0f, 0f, 0f, 0.8f)));
		colorTextures.Add("BACKGROUND_LIGHT", GetColorTexture(new Color(0.6f, 0.6f, 0.6f, 1f)));
		colorTextures.Add("BACKGROUND_DARK", GetColorTexture(new Color(0.5f, 0.5f, 0.5f, 1f)));
	}

	/// <summary>
	/// A single-pixel texture is enough, because DrawTexture scales it to any rect.
	/// </summary>
	Texture2D GetColorTexture(Color color)
	{
		Texture2D colorTexture = new Texture2D(1, 1);
		colorTexture.SetPixels(new Color[] { color });
		colorTexture.Apply();
		return colorTexture;
	}

	private void InitGUIStyles()
	{
		comboBoxStyle = new GUIStyle();
		comboBoxStyle.normal.textColor = Color.white;
		comboBoxStyle.normal.background = colorTextures["GREY"];
		comboBoxStyle.hover.background = colorTextures["WHITE"];
		comboBoxStyle.onHover.background = colorTextures["WHITE"];
		int padding = 4;
		comboBoxStyle.padding.left = padding;
		comboBoxStyle.padding.right = padding;
		comboBoxStyle.padding.top = padding;
		comboBoxStyle.padding.bottom = padding;
	}

	private void InitEmotions()
	{
		List<string> emotionList = new List<string>();
		emotionList.Add("No emotion");
		emotionList.AddRange(System.Enum.GetNames(typeof(Dialog.Emotions)));
		emotions = emotionList.ToArray();
	}

	private void InitEntries()
	{
		// Seeds one entry per list for the first objective, so index 0 always exists for
		// DialogData.
		dialogEntries.Add(new DialogEntry(emotions, comboBoxStyle));
		completeEntries.Add(new DialogEntry(emotions, comboBoxStyle));
		incompleteEntries.Add(new DialogEntry(emotions, comboBoxStyle));

		quest = new Quest();
		quest.AddObjective(0, "Collect");
	}

	private void InitRectangles()
	{
		rectangles.Add("NEW", new Rect(0, 0, 100, 22));
		rectangles.Add("LOAD", new Rect(0, 0, 100, 22));
		rectangles.Add("SAVE", new Rect(0, 0, 100, 22));
		rectangles.Add("MAIL", new Rect(0, 0, 210, 22));
		rectangles.Add("NPC_TYPE", new Rect(0, 0, 110, 22));
		rectangles.Add("DIALOG_TYPE", new Rect(0, 0, 110, 22));
		rectangles.Add("ADD_OBJECTIVE", new Rect(0, 0, 100, 22));
		rectangles.Add("OBJECTIVE", new Rect(0, 0, 110, 22));
		rectangles.Add("DIALOG_ID", new Rect(0, 0, 300, 22));
		rectangles.Add("DIALOG_LINE_ID", new Rect(0, 0, 100, 22));
		rectangles.Add("DIALOG_LINE", new Rect(0, 0, 400, 52));
		rectangles.Add("ANSWER", new Rect(0, 0, 140, 22));
		rectangles.Add("ADD_LINE", new Rect(0, 0, 60, 22));
		rectangles.Add("ADD_QUESTION", new Rect(0, 0, 90, 22));
		rectangles.Add("ADD_ANSWER", new Rect(0, 0, 80, 22));
		rectangles.Add("ADD_ANSWER_LINE", new Rect(0, 0, 110, 22));
		rectangles.Add("EMOTION", new Rect(0, 0, 110, 22));
		rectangles.Add("REMOVE", new Rect(0, 0, 22, 22));
	}

	private void InitComboBoxes()
	{
		// Combo boxes take their rects from the rectangles map, so InitRectangles must have run
		// first.
		dialogType = new ComboBox(rectangles["DIALOG_TYPE"], System.Enum.GetNames(typeof(Dialog.DialogTypes)), comboBoxStyle, "Dialog type");
		npcType = new ComboBox(rectangles["NPC_TYPE"], System.Enum.GetNames(typeof(NPC.NPCType)), comboBoxStyle, "Select NPC");
		// Options are null here; only the index and label of this box are used in this file.
		objectiveTypes.Add(new ComboBox(rectangles["OBJECTIVE"], null, comboBoxStyle, "Objective #1"));
	}

	private void OnGUI()
	{
		// Override default alignment
		GUISkinSettings();

		// Dynamic height
		scrollBar = false;
		// OffsetTop still holds the total height reached by the previous pass, because Reset has
		// not run yet.
		if(OffsetTop >= Screen.height) 
		{
			scrollBar = true;
		}
		// The scroll content height comes from last pass's layout, so growth shows up one pass
		// later.
		int contentHeight = OffsetTop;
		
		// Call methods
		Reset();
		// The header is drawn outside the scroll view so it stays fixed; the second Reset restarts
		// the cursor at the top of the scroll content.
		DataHandling();
		scrollPosition = GUI.BeginScrollView(new Rect(0, OffsetTop - 3, Screen.width, Screen.height - OffsetTop), scrollPosition, 
			new Rect(0, 0, Screen.width - scrollOffset, contentHeight));
		Reset();
		DialogSettings();
		QuestData();
		DialogData();
		// Combo boxes must come after every other control so their open lists draw on top.
		ComboBoxes();
		GUI.EndScrollView();
	}

	private void GUISkinSettings()
	{
		GUI.skin.box.alignment = TextAnchor.UpperLeft;
		GUI.skin.button.alignment = TextAnchor.UpperLeft;
		GUI.skin.textArea.wordWrap = true;
	}

	private void DialogSettings()
	{
		AddBackground();
		// While any combo box is open, the text field is disabled so clicks cannot pass through
		// the list to it.
		if(ComboBox.BoxActive)
		{
			EnableGUI(false);
		}
		dialogID = GUI.TextField(Rectangle(rectangles["DIALOG_ID"], OffsetLeft, OffsetTop), dialogID);
		EnableGUI(true);
		// Placed 5px to the right of the ID field, reading the shared rectangle that the previous
		// call just set.
		npcType.Rect = Rectangle(rectangles["NPC_TYPE"], (int)rectangle.xMax + 5, (int)rectangle.y);
		Break();
		Seperate();
	}

	private void QuestData()
	{
		AddBackground();
		dialogType.Rect = Rectangle(rectangles["DIALOG_TYPE"], OffsetLeft, OffsetTop);
		// Objective rows are shown only for dialog type index 1.
		if(dialogType.Index == 1) 
		{
			IncreaseIndent();
			for(int i = 0; i < quest.Objectives.Count; i++) 
			{
				if(i > 0) 
				{
					AddBackground();
				}
				Objective objective = quest.Objectives[i];
				// Labels are renumbered each pass so they stay 1-based and gap-free after a
				// removal.
				objectiveTypes[i].StartText = "Objective #" + (i + 1);
				objectiveTypes[i].Rect = Rectangle(rectangles["OBJECTIVE"], (int)rectangles["DIALOG_ID"].width + 10, OffsetTop);
				// The remove button is disabled when only one objective is left, so the parallel
				// lists never become empty.
				if(quest.Objectives.Count == 1) 
				{
					EnableGUI(false);
				}
				if(Button(Rectangle(rectangles["REMOVE"], (int)rectangle.xMax + 5, OffsetTop), "X"))
				{
					// Removes the same index from all five parallel lists, then steps i back so
					// the element that shifted into slot i is still drawn.
					quest.Objectives.Remove(objective);
					objectiveTypes.RemoveAt(i);
					dialogEntries.RemoveAt(i);
					completeEntries.RemoveAt(i);
					incompleteEntries.RemoveAt(i);
					i--;
					EnableGUI(true);
				}
				else 
				{
					EnableGUI(true);
					if(i < quest.Objectives.Count - 1) 
					{
						Break();
					}
				}
			}
			// The add button sits beside the last objective row because no Break follows that row.
			if(Button(Rectangle(rectangles["ADD_OBJECTIVE"], (int)rectangle.xMax + 5, (int)rectangle.y), "Add objective")) 
			{
				AddObjective();
			}
			DecreaseIndent();
		}
		Break();
		Seperate();
	}

	/// <summary>
	/// The index parameter preselects the new objective's combo box; -1 leaves it at its start
	/// text.
	/// </summary>
	private void AddObjective(int index = -1)
	{
		quest.Objectives.Add(ScriptableObject.CreateInstance(typeof(Objective)) as Objective);
		objectiveTypes.Add(new ComboBox(rectangles["OBJECTIVE"], null, comboBoxStyle, "Objective #" + quest.Objectives.Count));
		if(index != -1)
		{
			objectiveTypes.Last().Index = index;
		}
		dialogEntries.Add(new DialogEntry(emotions, comboBoxStyle));
		completeEntries.Add(new DialogEntry(emotions, comboBoxStyle));
		incompleteEntries.Add(new DialogEntry(emotions, comboBoxStyle));
	}

	private void DialogData()
	{
		// Only dialogEntries[0] is drawn, while complete/incomplete entries are drawn for every
		// objective when the type index is 1.
		for (int i = 0; i < dialogEntries.Count; i++) 
		{
			if(i == 0)
			{
				EntryData(i, dialogEntries, "DIALOG");
			}
			if(dialogType.Index == 1)
			{				
				EntryData(i, completeEntries, "COMPLETE");
				EntryData(i, incompleteEntries, "INCOMPLETE");
			}
		}
	}

	private void EntryData(int index, List<DialogEntry> entries, string list)
	{
		DialogEntry entry = entries[index];
		entry.DialogID = dialogID;
		// With several quest objectives, IDs get a 1-based suffix, e.g. dialogID "Talk" and index
		// 1 in the complete list gives "Talk2_COMPLETE".
		if(dialogEntries.Count > 1 && dialogType.Index == 1)
		{
			entry.DialogID = dialogID + (index + 1);
		}
		else if(dialogType.Index != 1 && index > 0) 
		{
			return;
		}
		switch(list)
		{
		case "COMPLETE":
			entry.DialogID += "_COMPLETE";
			break;
		case "INCOMPLETE":
			entry.DialogID += "_INCOMPLETE";
			break;
		}
		AddBackground();
		if(Button(Rectangle(rectangles["DIALOG_ID"], OffsetLeft, OffsetTop), entry.DialogID))
		{
			entry.DialogVisible = !entry.DialogVisible;
		}
		Break();
		if(entry.DialogVisible) 
		{
			ShowLines(rectangles["DIALOG_LINE"], entry);
		}
	}

	private void AddLine(Rect rect, DialogEntry entry, int index)
	{
		if(Button(rect, "Add line"))
		{
			entry.AddEntry(DialogEntry.EntryType.LINE, index);
		}
	}

	private void AddQuestion(Rect rect, DialogEntry entry, int index)
	{
		if(Button(rect, "Add question"))
		{
			entry.AddEntry(DialogEntry.EntryType.QUESTION, index);
		}
	}

	private void AddAnswer(Rect rect, DialogEntry entry, int index)
	{
		if(Button(rect, "Add answer"))
		{
			entry.AddEntry(DialogEntry.EntryType.ANSWER, index);
		}
	}

	private void AddAnswerLine(Rect rect, DialogEntry entry, int index)
	{
		if(Button(rect, "Add answer line"))
		{
			entry.AddEntry(DialogEntry.EntryType.ANSWER_LINE, index);
		}
	}

	private bool RemoveEntry(Rect rect, DialogEntry entry, int index)
	{
		if(Button(rect, "X"))
		{
			switch(entry.DialogTypes[index])
			{
			case DialogEntry.EntryType.LINE:
			case DialogEntry.EntryType.ANSWER_LINE:
				entry.RemoveEntry(index);
				break;
			case DialogEntry.EntryType.QUESTION:
				// j is decremented and incremented again, so it stays at index while i counts
				// down; the loop removes the element at index i - index times. For example, index
				// 2 and a bound of 5 removes three entries. Max with index + 1 makes at least one
				// removal happen.
				for(int i = Mathf.Max(entry.NumberOfQuestionLines(index), index + 1), j = index; j < i; i--, j--, j++)
				{
					entry.RemoveEntry(j);
				}
				break;
			case DialogEntry.EntryType.ANSWER:
				for(int i = Mathf.Max(entry.NumberOfAnswerLines(index), index + 1), j = index; j < i; i--, j--, j++)
				{
					entry.RemoveEntry(j);
				}
				break;
			default:
				break;
			}
			// True tells ShowLines that the list shrank, so its loop index must step back.
			return true;
		}
		return false;
	}

	private void ShowLines(Rect rect, DialogEntry entry)
	{
		IncreaseIndent();
		AddBackground();
		// Buttons at the top of the list insert at position 0.
		AddLine(Rectangle(rectangles["ADD_LINE"], OffsetLeft, OffsetTop), entry, 0);
		AddQuestion(Rectangle(rectangles["ADD_QUESTION"], (int)rectangle.xMax + 5, (int)rectangle.y), entry, 0);
		Break();
		if(entry.DialogLines.IsFilled())
		{
			int indentCount = 0;
			int answerCount = 0;
			int answerLineCount = 0;
			for(int i = 0; i < entry.DialogLines.Count; i++) 
			{
				// DialogType specific
				if(entry.DialogTypes[i] == DialogEntry.EntryType.LINE) 
				{
					// A line that follows a non-line block flips the background an extra time to
					// start a new colour band.
					if(i > 0 && entry.DialogTypes[i-1] != DialogEntry.EntryType.LINE) 
					{
						currentTex = currentTex == colorTextures["BACKGROUND_LIGHT"]? colorTextures["BACKGROUND_DARK"] : colorTextures["BACKGROUND_LIGHT"];
					}
					// Line rows use height factor 3 (84px) to cover the 52px text area plus the
					// emotion row below it.
					AddBackground(true, 3);
				}
				else
				{
					if(i > 0 && entry.DialogTypes[i] == DialogEntry.EntryType.QUESTION && entry.DialogTypes[i-1] != DialogEntry.EntryType.LINE)
					{
						currentTex = currentTex == colorTextures["BACKGROUND_LIGHT"]? colorTextures["BACKGROUND_DARK"] : colorTextures["BACKGROUND_LIGHT"];
					}
					// Question and answer rows do not flip the texture, so a question block keeps
					// one colour until the next question or line.
					AddBackground(false, entry.DialogTypes[i] == DialogEntry.EntryType.ANSWER? 1 : 3);
				}
				if(i > 0) 
				{
					// Compares entry types by numeric order: a rise above 1 indents one level, and
					// a fall un-indents by the size of the drop but never below the indents added
					// in this method (indentCount).
					if(entry.DialogTypes[i] > entry.DialogTypes[i-1])
					{
						if((int)entry.DialogTypes[i] > 1)
						{
							IncreaseIndent();
							indentCount++;
						}
					}
					else if(entry.DialogTypes[i] < entry.DialogTypes[i-1])
					{
						for(int j = 0; j < entry.DialogTypes[i - 1] - entry.DialogTypes[i]; j++)
						{
							DecreaseIndent();
							indentCount--; 
							if(indentCount <= 0) 
							{
								break;
							}
						}
					}
				}
				// answerCount comes from the most recent question, so its answers cannot be
				// removed while it reports 2 or fewer.
				if(entry.DialogTypes[i] == DialogEntry.EntryType.ANSWER && answerCount <= 2) 
				{
					EnableGUI(false);
				}
				// answerLineCount comes from the most recent answer, so its answer lines cannot be
				// removed while it reports 1 or fewer.
				if(entry.DialogTypes[i] == DialogEntry.EntryType.ANSWER_LINE && answerLineCount <= 1) 
				{
					EnableGUI(false);
				}
				// The remove button always sits at the row's left edge, and the ID and text areas
				// are chained to its right.
				if(RemoveEntry(Rectangle(rectangles["REMOVE"], OffsetLeft, OffsetTop), entry, i)) 
				{
					i--;
				}
				else 
				{
					EnableGUI(true);
					if(ComboBox.BoxActive)
					{
						EnableGUI(false);
					}
					entry.LineIDs[i] = GUI.TextArea(Rectangle(rectangles["DIALOG_LINE_ID"], (int)rectangle.xMax + 5, OffsetTop), entry.LineIDs[i]);
					// Answers use the narrower ANSWER rect; all other types use the rect passed in
					// from EntryData.
					entry.DialogLines[i] = GUI.TextArea(Rectangle(entry.DialogTypes[i] == DialogEntry.EntryType.ANSWER ? rectangles["ANSWER"] : rect, (int)rectangle.xMax + 5, OffsetTop), entry.DialogLines[i]);
					EnableGUI(true);
					// Non-answer rows get player and NPC emotion boxes on two rows; answers get an
					// answer-type box instead.
					if(entry.DialogTypes[i] != DialogEntry.EntryType.ANSWER) 
					{
						entry.PlayerEmotion[i].Rect = Rectangle(rectangles["EMOTION"], (int)rectangle.xMax + 5, (int)rectangle.y);
						Break();
						entry.NPCEmotion[i].Rect = Rectangle(rectangles["EMOTION"], (int)rectangle.x, OffsetTop);
					}
					else 
					{
						entry.AnswerType[i].Rect = Rectangle(rectangles["EMOTION"], (int)rectangle.xMax + 5, (int)rectangle.y);
					}
					
					switch(entry.DialogTypes[i])
					{
					case DialogEntry.EntryType.LINE:
						Break();
						// Buttons under a row insert at i + 1, indented by the remove button's
						// width plus 5px.
						AddLine(Rectangle(rectangles["ADD_LINE"], OffsetLeft + (int)rectangles["REMOVE"].width + 5, OffsetTop), entry, i + 1);
						AddQuestion(Rectangle(rectangles["ADD_QUESTION"], (int)rectangle.xMax + 5, (int)rectangle.y), entry, i + 1);
						break;
					case DialogEntry.EntryType.QUESTION:
						Break();
						answerCount = entry.NumberOfAnswers(i);
						// Adding answers is disabled once a question has 4 or more.
						if(answerCount >= 4)
						{
							EnableGUI(false);
						}
						AddAnswer(Rectangle(rectangles["ADD_ANSWER"], OffsetLeft + (int)rectangles["REMOVE"].width + 5, OffsetTop), entry, i + 1);
						EnableGUI(true);
						break;
					case DialogEntry.EntryType.ANSWER:
						// NumberOfAnswerLines gives an end position, as its use as the loop bound
						// in RemoveEntry shows, so subtracting i + 1 counts the entries after this
						// answer; for example, an answer at 5 with a result of 8 gives 2.
						answerLineCount = entry.NumberOfAnswerLines(i) - i - 1;
						break;
					case DialogEntry.EntryType.ANSWER_LINE:
						Break();
						AddAnswerLine(Rectangle(rectangles["ADD_ANSWER_LINE"], OffsetLeft + (int)rectangles["REMOVE"].width + 5, OffsetTop), entry, i + 1);
						// After the last entry, if it is an answer line, indentation goes back to
						// zero so the closing add buttons start at the left margin.
						if(i >= entry.DialogTypes.Count - 1)
						{
							Break();
							for(int j = 0; j < indents; j++) 
							{
								DecreaseIndent();
							}
							AddLine(Rectangle(rectangles["ADD_LINE"], OffsetLeft, OffsetTop), entry, i + 1);
							AddQuestion(Rectangle(rectangles["ADD_QUESTION"], (int)rectangle.xMax + 5, (int)rectangle.y), entry, i + 1);
						}
						break;
					}
					Break();
				}
			}
		}
		Seperate();
		DecreaseIndent();
	}

	private void ComboBoxes()
	{
		if(dialogType.Index == 1) 
		{
			// Backward loops draw lower boxes first, so higher boxes paint over them when their
			// lists overlap.
			for (int i = incompleteEntries.Count - 1; i >= 0; i--) 
			{
				if(incompleteEntries[i].DialogVisible) 
				{
					for (int j = incompleteEntries[i].NPCEmotion.Count - 1; j >= 0; j--) 
					{
						// Answer entries have no emotion boxes (null), so their AnswerType box is
						// shown instead.
						if(incompleteEntries[i].NPCEmotion[j] != null) 
						{
							incompleteEntries[i].NPCEmotion[j].Show();
							incompleteEntries[i].PlayerEmotion[j].Show();
						} 
						else 
						{
							incompleteEntries[i].AnswerType[j].Show();
						}
					}
				}
			}
			for(int i = completeEntries.Count - 1; i >= 0; i--) 
			{
				if(completeEntries[i].DialogVisible) 
				{
					for(int j = completeEntries[i].NPCEmotion.Count - 1; j >= 0; j--) 
					{
						if(completeEntries[i].NPCEmotion[j] != null) 
						{
							completeEntries[i].NPCEmotion[j].Show();
							completeEntries[i].PlayerEmotion[j].Show();
						} 
						else 
						{
							completeEntries[i].AnswerType[j].Show();
						}
					}
				}
			}
		}
		for(int i = dialogEntries.Count - 1; i >= 0; i--) 
		{
			if(dialogEntries[i].DialogVisible) 
			{
				for(int j = dialogEntries[i].NPCEmotion.Count - 1; j >= 0; j--) 
				{
					if(dialogEntries[i].NPCEmotion[j] != null) 
					{
						dialogEntries[i].NPCEmotion[j].Show();
						dialogEntries[i].PlayerEmotion[j].Show();
					} 
					else 
					{
						dialogEntries[i].AnswerType[j].Show();
					}
				}
			}
		}
		if(dialogType.Index == 1)
		{
			for(int i = objectiveTypes.Count - 1; i >= 0; i--) 
			{
				objectiveTypes[i].Show();
			}
		}
		dialogType.Show();
		npcType.Show();
	}

	/// <summary>
	/// On a click this returns before re-enabling the GUI; callers such as QuestData call
	/// EnableGUI(true) themselves afterwards.
	/// </summary>
	private bool Button(Rect rect, string content)
	{
		if(ComboBox.BoxActive) 
		{
			EnableGUI(false);
		}
		if(GUI.Button(rect, content)) 
		{
			return true;
		}
		EnableGUI(true);
		return false;
	}

	private void IncreaseIndent()
	{
		indents++;
	}

	private void DecreaseIndent()
	{
		indents--;
	}

	/// <summary>
	/// The background starts 3px above the row and spans the full screen width; height is 28px
	/// times heightFactor.
	/// </summary>
	private void AddBackground(bool switchTex = true, int heightFactor = 1)
	{
		GUI.DrawTexture(new Rect(0, OffsetTop - 3, Screen.width, verticleSpace * heightFactor), currentTex);	
		if(switchTex) 
		{
			currentTex = currentTex == colorTextures["BACKGROUND_LIGHT"]? colorTextures["BACKGROUND_DARK"] : colorTextures["BACKGROUND_LIGHT"];
		}
	}

	private void Break()
	{
		lines++;
	}

	/// <summary>
	/// Adds 6px of spacing to the cursor whether or not the line is drawn.
	/// </summary>
	private void Seperate(bool showLine = true)
	{
		if(showLine)
		{
			GUI.DrawTexture(new Rect(0, OffsetTop, Screen.width, 1), colorTextures["BLACK"]);
		}
		offsetTop += 6;
	}

	/// <summary>
	/// Must run before each layout pass, because every position is derived from lines, indents and
	/// offsetTop.
	/// </summary>
	private void Reset()
	{
		currentTex = colorTextures["BACKGROUND_LIGHT"];
		lines = 0;
		indents = 0;
		offsetTop = 6;
	}

	private void EnableGUI(bool enable)
	{
		if(enable) 
		{ 
			GUI.enabled = true;
			GUI.color = Color.white;
		} 
		else 
		{ 
			GUI.enabled = false;
			GUI.color = disabledColor;
		}
	}

	/// <summary>
	/// Returns a copy of the shared rectangle, offset by the base rect's position; the field stays
	/// set for the next chained call.
	/// </summary>
	private Rect Rectangle(Rect baseRect, int x, int y, int width = 0, int height = 0)
	{
		rectangle.x = baseRect.x + x;
		rectangle.y = baseRect.y + y;
		rectangle.width = baseRect.width + width;
		rectangle.height = baseRect.height + height;
		return rectangle;
	}

	#region Data Handling
	/// <summary>
	/// For example, two indents give 5 + 27 * 2 = 59px.
	/// </summary>
	private int OffsetLeft{ get{ return offsetLeft + indentSpace * indents; } }
	private int OffsetRight(float width){ return Screen.width - (offsetLeft + (int)width + (scrollBar? scrollOffset : 0)); }
	private int OffsetTop{ get{ return offsetTop + verticleSpace * lines; } }

	private void DataHandling()
	{
		// Header buttons are centred; the alignment goes back to UpperLeft at the end of this
		// method, before the other sections draw.
		GUI.skin.button.alignment = TextAnchor.MiddleCenter;
		Seperate();
		if(Button(Rectangle(rectangles["NEW"], OffsetLeft, OffsetTop), "New"))
		{
			New();
		}
		if(Button(Rectangle(rectangles["LOAD"], (int)rectangle.xMax + 5, (int)rectangle.y), "Load"))
		{
			// Unity's SendMessage calls OpenFileWindow on components of this GameObject.
			SendMessage("OpenFileWindow");
		}
		// The save button is right-aligned, 5px from the screen edge.
		if(Button(Rectangle(rectangles["SAVE"], Mathf.RoundToInt(Screen.width - 5 - rectangles["SAVE"].width), (int)rectangle.y), "Save"))
		{
			SendMessage("SaveFileWindow");
		}
		GUI.skin.button.alignment = TextAnchor.UpperLeft;
		Break();
		Seperate();
	}

	private void New()
	{
		Clear();
		// Combo boxes must be rebuilt before InitEntries, because Clear emptied objectiveTypes.
		InitComboBoxes();
		InitEntries();
	}

	private void Clear()
	{
		ClearEntries(dialogEntries);
		ClearEntries(completeEntries);
		ClearEntries(incompleteEntries);
		objectiveTypes.Clear();
		if(quest != null)
		{
			quest.Objectives.Clear();
		}
		dialogID = "DialogID";
	}

	private void ClearEntries(List<DialogEntry> list)
	{
		foreach(DialogEntry entry in list)
		{
			// Each entry is cleared before the list is dropped.
			entry.Clear();
		}
		list.Clear();
	}

	public void OpenFile(string path)
	{
		// An empty path leaves the current data unchanged.
		if(path.Length != 0)
		{
			string fileName = path;
			if(fileName.Contains("/"))
			{
				string[] splitPath = fileName.Split(new char[]{'/'});
				fileName = splitPath[splitPath.Length - 1];
			}
			StreamReader reader = new StreamReader(path);
			SetData(reader.ReadToEnd());
			reader.Close();
		}
	}
	
	public void SaveFile(string path)
	{
		if(path.Length != 0)
		{
			string fileName = path;
			if(fileName.Contains("/"))
			{
				string[] splitPath = fileName.Split(new char[]{'/'});
				fileName = splitPath[splitPath.Length - 1];
			}
			// The .txt extension is added only when the path does not already contain ".txt"
			// anywhere.
			if(!path.Contains(".txt"))
			{
				path += ".txt";
			}
			if(!string.IsNullOrEmpty(path)) 
			{
				StreamWriter writer = new StreamWriter(path);
				writer.Write(GetData());
				writer.Flush();
				writer.Close();
			}
		}
	}

	private void SetData(string rawData)
	{
		// Clear leaves all three entry lists empty, so the sections that follow must create
		// entries before DialogData indexes into them.
		Clear();
		bool hasQuestData = false;
		// Each line is one section: the name before '|', then comma-separated records.
		string[] columns = rawData.Split(new char[]{'\n'});
		for(int i = 0; i < columns.Length; i++)
		{
			string[] splitColumn = columns[i].Split(new char[]{'|'});
			switch(splitColumn[0])
			{
			case "DialogSettings":
				SetDialogSettings(splitColumn[1].Split(new char[]{','}));
				break;
			case "QuestData":
				hasQuestData = true;
				SetQuestData(splitColumn[1].Split(new char[]{','}));
				break;
			case "DialogData":
				// A file without QuestData never calls AddObjective, so a single set of entries
				// and one objective combo is created here.
				if(!hasQuestData) 
				{
					if(dialogType.Index < 0)
					{
						dialogType.Index = 0;
					}
					InitEntries();
					objectiveTypes.Add(new ComboBox(rectangles["OBJECTIVE"], null, comboBoxStyle, "Objective #1"));
				}
				SetDialogData(splitColumn[1].Split(new char[]{','}));
				break;
			}
		}
	}		

	private void SetDialogSettings(string[] rawColumns)
	{
		for(int i = 0; i < rawColumns.Length; i++)
		{
			string[] splitColumn = rawColumns[i].Split(new char[]{'='});
			switch(splitColumn[0])
			{
			case "NPC_TYPE":
				// Note the default arguments differ: NPC_TYPE and OBJECTIVE pass -1 to
				// StringToInt, DIALOG_TYPE passes 0.
				npcType.Index = HandleData.StringToInt(-1, splitColumn[1]);
				break;
			case "DIALOG_ID":
				dialogID = splitColumn[1];
				break;
			case "DIALOG_TYPE":
				dialogType.Index = HandleData.StringToInt(0, splitColumn[1]);
				break;
			}
		}
	}

	private void SetQuestData(string[] rawColumns)
	{
		for(int i = 0; i < rawColumns.Length; i++)
		{
			string[] splitColumn = rawColumns[i].Split(new char[]{'='});
			switch(splitColumn[0])
			{
			case "OBJECTIVE":
				// Any objective record forces the quest dialog type.
				dialogType.Index = 1;
				int index = HandleData.StringToInt(-1, splitColumn[1]);
				AddObjective(index);
				// Column i matches objective i only because Clear emptied objectiveTypes
				// beforehand.
				objectiveTypes[i].Index = index;
				break;
			}
		}
	}

	private void SetDialogData(string[] rawColumns)
	{
		for(int i = 0; i < rawColumns.Length; i++)
		{
			string[] splitColumn = rawColumns[i].Split(new char[]{'='});
			if(splitColumn.Length > 1)
			{
				// The key has the form LIST#n, where n selects the entry for objective n.
				string[] linetype = splitColumn[0].Split(new char[]{'#'});
				string[] lineSettings = splitColumn[1].Split(new char[]{'/'});
				DialogEntry entry = null;
				switch(linetype[0])
				{
				case "DIALOG":
					entry = dialogEntries[HandleData.StringToInt(0, linetype[1])];
					break;
				case "COMPLETE":
					entry = completeEntries[HandleData.StringToInt(0, linetype[1])];
					break;
				case "INCOMPLETE":
					entry = incompleteEntries[HandleData.StringToInt(0, linetype[1])];
					break;
				}
				if(entry != null) 
				{
					// Records are appended in file order, so each one goes to the end of the
					// entry's list.
					int index = entry.DialogTypes.Count;
					DialogEntry.EntryType type = (DialogEntry.EntryType)HandleData.StringToInt(0, lineSettings[0]);
					lineSettings = DialogEditorFileConverter.JoinText(lineSettings, type != DialogEntry.EntryType.ANSWER ? 2 : 1);
					entry.AddEntry(type, index, true);
					entry.DialogLines[index] = ConvertString(lineSettings[1], false);
					if(lineSettings.Length > 2)
					{
						if(type != DialogEntry.EntryType.ANSWER)
						{
							// The file stores the enum value, and +1 maps it past the "No emotion"
							// slot; -1 read back gives index 0. A missing NPC value falls back to
							// index 0.
							entry.PlayerEmotion[index].Index = HandleData.StringToInt(-1, lineSettings[2]) + 1;
							entry.NPCEmotion[index].Index = lineSettings.Length > 3 ? HandleData.StringToInt(-1, lineSettings[3]) + 1 : 0;
						}
						else 
						{
							entry.AnswerType[index].Index = HandleData.StringToInt(0, lineSettings[2]);
						}
					}
				}
			}
		}
	}

	private string GetData()
	{
		string data = string.Empty;

		// Dialog settings
		data += GetDialogSettings();

		// Quest data
		data += GetQuestData();
	
		// Dialog data
		data += GetDialogData();

		return data;
	}

	private string GetDialogSettings()
	{
		string data = string.Empty;
		data += "DialogSettings|";
		// Written fields must match the keys that SetDialogSettings reads.
		data += "NPC_TYPE=" + npcType.Index + ",";
		data += "DIALOG_ID=" + dialogID + ",";
		data += "DIALOG_TYPE=" + dialogType.Index + "\n";
		return data;
	}

	private string GetQuestData()
	{
		string data = string.Empty;
		if(dialogType.Index == 1) 
		{
			data += "QuestData|";
			for(int i = 0; i < quest.Objectives.Count; i++) 
			{
				// The last objective ends the section with a newline instead of a comma.
				data += "OBJECTIVE=" + objectiveTypes[i].Index + (i < quest.Objectives.Count - 1? "," : "\n");
			}
		}
		return data;
	}

	private string GetDialogData()
	{
		string data = string.Empty;
		data += "DialogData|";
		for(int i = 0; i < dialogEntries.Count; i++) 
		{
			// Only the first dialog entry is written for dialog types other than 1.
			if(dialogType.Index != 1)
			{
				if(i > 0) 
				{
					break;
				}
			}
			DialogEntry dialogEntry = dialogEntries[i];
			for (int j = 0; j < dialogEntry.DialogLines.Count; j++)
			{
				// Record form is LIST#i=type/text/player/npc, with emotions stored as combo index
				// - 1, or LIST#i=type/text/answerType for answers.
				data += "DIALOG#" + i + "=" + (int)dialogEntry.DialogTypes[j] + "/" + ConvertString(dialogEntry.DialogLines[j], true) + (dialogEntry.PlayerEmotion[j] != null?
					"/" + (dialogEntry.PlayerEmotion[j].Index - 1) + "/" + (dialogEntry.NPCEmotion[j].Index - 1) + "," : "/" + dialogEntry.AnswerType[j].Index + ",");
			}
		}
		if(dialogType.Index == 1) 
		{
			for (int i = 0; i < completeEntries.Count; i++)
			{
				DialogEntry entry = completeEntries[i];
				for (int j = 0; j < entry.DialogLines.Count; j++)
				{
					data += "COMPLETE#" + i + "=" + (int)entry.DialogTypes[j] + "/" + ConvertString(entry.DialogLines[j], true) + (entry.PlayerEmotion[j] != null?
						"/" + (entry.PlayerEmotion[j].Index - 1) + "/" + (entry.NPCEmotion[j].Index - 1) + "," : "/" + entry.AnswerType[j].Index + ",");
				}
			}
			for (int i = 0; i < incompleteEntries.Count; i++)
			{
				DialogEntry entry = incompleteEntries[i];
				for (int j = 0; j < entry.DialogLines.Count; j++)
				{
					data += "INCOMPLETE#" + i + "=" + (int)entry.DialogTypes[j] + "/" + ConvertString(entry.DialogLines[j], true) + (entry.PlayerEmotion[j] != null?
						"/" + (entry.PlayerEmotion[j].Index - 1) + "/" + (entry.NPCEmotion[j].Index - 1) + "," : "/" + entry.AnswerType[j].Index + ",");
				}
			}
		}
		// Drops the trailing record comma; with no records the data ends in '|' and is left as is.
		if(data[data.Length - 1] == ',') 
		{
			data = data.Substring(0, data.Length - 1);
		}
		data += "\n";
		return data;
	}

	/// <summary>
	/// Commas split records and newlines split sections, so text swaps them for "~n" and ";" when
	/// saving and back when loading.
	/// </summary>
	private string ConvertString(string input, bool save)
	{
		if(save) 
		{
			input = input.Replace("\n", "~n");
			input = input.Replace(",", ";");
		}
		else 
		{
			input = input.Replace("~n", "\n");
			input = input.Replace(";", ",");
		}
		return input;
	}
	#endregion
}
