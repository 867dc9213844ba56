using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// The <see cref="DialogData"/> class.
/// </summary>
public class DialogData
{
	/// <summary>
	/// The dialog types.
	/// </summary>
	public enum DialogDataTypes
	{
		Dialog,
		Complete,
		Incomplete,
		Failed
	}
	
	/// <summary>
	/// The conversations.
	/// </summary>
	private List<Dictionary<DialogDataTypes, DialogLine>> conversations;
	
	/// <summary>
	/// The ID.
	/// </summary>
	private string id = string.Empty;
	
	/// <summary>
	/// The theme.
	/// </summary>
	private ItemInformationData.Themes theme;

	/// <summary>
	/// The text file.
	/// </summary>
	private TextAsset textFile;
	
	/// <summary>
	/// The initialized.
	/// </summary>
	private bool initialized;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DialogData"/> class.
	/// </summary>
	/// <param name="id">Identifyer.</param>
	/// <param name="textFile">Text file.</param>
	/// <param name="theme">Theme.</param>
	public DialogData(string id, TextAsset textFile, string theme)
	{
		this.id = id;
		this.textFile = textFile;
		
		if (!string.IsNullOrEmpty(theme))
		{
			this.theme = HandleData.StringToEnum(ItemInformationData.Themes.Default, theme);
		}
	}
	
	/// <summary>
	/// Gets the id.
	/// </summary>
	/// <value>The id.</value>
	public string Id
	{
		get
		{
			return id;
		}
	}
	
	/// <summary>
	/// Gets the conversations.
	/// </summary>
	/// <value>The conversations.</value>
	public List<Dictionary<DialogDataTypes, DialogLine>> Conversations
	{
		get
		{
			return conversations;
		}
	}

	/// <summary>
	/// Gets or sets the theme.
	/// </summary>
	/// <value>The theme.</value>
	public ItemInformationData.Themes Theme
	{
		get
		{
			return theme;
		}
		
		set
		{
			theme = value;
		}
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public void Initialize()
	{
		// Index 0 always exists, so the converter path and the base dialog have a slot to fill.
		conversations = new List<Dictionary<DialogDataTypes, DialogLine>>() { new Dictionary<DialogDataTypes, DialogLine>() };
		
		Hashtable data = Json.decode(textFile.text).ToHashtable();
		
		// Files that decode to a non-empty JSON table use the editor format; anything else goes
		// through the converter.
		if (data.IsFilled())
		{
			HandleFile(textFile.text);
		}
		else
		{
			DialogDataConverter.Convert(conversations, textFile, true);
		}
		
		initialized = true;
	}

	/// <summary>
	/// Loads the specified dialog type and dialog index.
	/// </summary>
	/// <returns>The dialog line.</returns>
	/// <param name="type">Type.</param>
	/// <param name="dialogIndex">Dialog index.</param>
	public DialogLine Load(DialogDataTypes type = DialogDataTypes.Dialog, int dialogIndex = 0)
	{
		// Parsing is deferred to the first Load, so files only get parsed when their dialog is
		// first used.
		if (!initialized)
		{
			Initialize();
		}
		
		// Throws if the index is beyond the parts loaded or the type was never added; a missing
		// type can also map to null.
		return conversations[dialogIndex][type];
	}
	
	/// <summary>
	/// Handles the file.
	/// </summary>
	/// <param name="fileData">File data.</param>
	private void HandleFile(string fileData)
	{
		DialogEditorFile file = new DialogEditorFile(fileData);
		
		conversations.Update(file.DialogParts);
		
		AddConversation(0, DialogDataTypes.Dialog, file.BaseDialog);
		
		if (file.DialogType == Dialog.DialogTypes.Quest)
		{
			for (int i = 0; i < file.DialogParts; i++)
			{
				// Quest files add Complete and Incomplete per part; Failed is never added here, so
				// loading it throws.
				AddConversation(i, DialogDataTypes.Complete, file.CompleteDialogs[i]);
				AddConversation(i, DialogDataTypes.Incomplete, file.IncompleteDialogs[i]);
			}
		}
	}
	
	/// <summary>
	/// Adds the conversation.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="dialogDataType">Dialog data type.</param>
	/// <param name="conversation">Conversation.</param>
	private void AddConversation(int index, DialogDataTypes dialogDataType, DialogEditorConversation conversation)
	{
		// An empty conversation is stored as null instead of being left out.
		conversations[index].Add(dialogDataType, conversation.Lines.IsFilled() ? HandleConversation(conversation) : null);
	}

	/// <summary>
	/// Handles the conversation.
	/// </summary>
	/// <returns>The conversation.</returns>
	/// <param name="conversation">Conversation.</param>
	private DialogLine HandleConversation(DialogEditorConversation conversation)
	{
		conversation.CurrentLineReadIndex = 0;
		return AddDialogLine(conversation);
	}

	/// <summary>
	/// Adds the dialog line.
	/// </summary>
	/// <returns>The dialog line.</returns>
	/// <param name="conversation">Conversation.</param>
	private DialogLine AddDialogLine(DialogEditorConversation conversation)
	{
		DialogEditorLine line = conversation.CurrentLineRead;
		// The cursor moves forward before recursing, so each call uses the next line.
		conversation.CurrentLineReadIndex++;
		
		// The final line is always a plain line, whatever its type.
		if (!conversation.IsLastLine)
		{
			switch (line.Type)
			{
			case DialogEditorLine.Types.Line:
				return new DialogLine(line.LineFormatted, AddDialogLine(conversation));
			case DialogEditorLine.Types.Question:
				string text = line.LineFormatted;
				DialogAnswerLine[] answers = AddDialogQuestionLine(conversation);
				
				if (!conversation.IsLastLine)
				{
					return new DialogQuestionLine(text, answers, AddDialogLine(conversation));
				}
				else
				{
					return new DialogQuestionLine(text, answers);
				}
			default:
				Debug.LogError(string.Format("Incorrect line [id={0},type={1},file={2}]", line.Id, line.Type, textFile.name));
				// A line of unknown type becomes an empty line, so the rest of the conversation
				// still follows.
				return new DialogLine(string.Empty, AddDialogLine(conversation));
			}
		}
		
		return new DialogLine(line.LineFormatted);
	}
	
	/// <summary>
	/// Adds the dialog question line.
	/// </summary>
	/// <returns>The dialog question line.</returns>
	/// <param name="conversation">Conversation.</param>
	private DialogAnswerLine[] AddDialogQuestionLine(DialogEditorConversation conversation)
	{
		List<DialogAnswerLine> list = new List<DialogAnswerLine>();
		
		bool hasAnswers = true;

		while (hasAnswers)
		{
			// Answers are read until a non-answer line or the end; a question with no answers gets
			// an empty array.
			DialogAnswerLine answerLine = !conversation.IsLastLine ? AddAnswer(conversation) : null;
		
			if (answerLine != null)
			{
				list.Add(answerLine);
			}
			else
			{
				hasAnswers = false;
			}
		}
		
		return list.ToArray();
	}
	
	/// <summary>
	/// Adds the answer.
	/// </summary>
	/// <returns>The answer.</returns>
	/// <param name="conversation">Conversation.</param>
	private DialogAnswerLine AddAnswer(DialogEditorConversation conversation)
	{
		DialogEditorLine line = conversation.CurrentLineRead;

		if (line.Type == DialogEditorLine.Types.Answer)
		{
			conversation.CurrentLineReadIndex++;
			DialogAnswerLine.AnswerTypes answerType = line.AnswerType;
			DialogAnswerLine answerLine = new DialogAnswerLine(line.LineFormatted, AddAnswerLine(conversation));
	
			if (answerLine != null)
			{
				answerLine.AnswerType = answerType;
			}
			
			return answerLine;
		}
		
		return null;
	}
	
	/// <summary>
	/// Adds the answer line.
	/// </summary>
	/// <returns>The answer line.</returns>
	/// <param name="conversation">Conversation.</param>
	private DialogLine AddAnswerLine(DialogEditorConversation conversation)
	{
		DialogEditorLine line = conversation.CurrentLineRead;
		conversation.CurrentLineReadIndex++;
		
		// Consecutive AnswerLine entries form the reply chain; the first other line type ends it
		// without being used.
		if (!conversation.IsLastLine && conversation.CurrentLineRead.Type == DialogEditorLine.Types.AnswerLine)
		{
			return new DialogLine(line.LineFormatted, AddAnswerLine(conversation));
		}
		
		return new DialogLine(line.LineFormatted);
	}
}
