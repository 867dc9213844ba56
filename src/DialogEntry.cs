/*
 * Keeps a dialog as parallel lists that share one index: texts, line ids, entry kinds and the
 * combo boxes for each entry, so every insert or removal has to touch all six lists at the same
 * position. Adding a question also adds two answers, each followed by an answer line. The NumberOf
 * methods find where a question's or an answer's block ends, so callers can work on whole blocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogEntry
{
	public enum EntryType { LINE, QUESTION, ANSWER, ANSWER_LINE };
	public string DialogID = "DIALOG_ID";
	public List<string> DialogLines = new List<string>();
	public List<string> LineIDs = new List<string>();
	public List<EntryType> DialogTypes = new List<EntryType>();
	public bool DialogVisible = true;
	public List<ComboBox> NPCEmotion = new List<ComboBox>();
	public List<ComboBox> PlayerEmotion = new List<ComboBox>();
	public List<ComboBox> AnswerType = new List<ComboBox>();
	public string[] Emotions;
	public string[] AnswerTypes;
	GUIStyle style;			
	Rect rect = new Rect(0, 0, 0, 0);

	public DialogEntry(string[] emotions, GUIStyle _style)
	{
		style = _style;	
		Emotions = emotions;
	}

	public void AddEntry(EntryType type, int index, bool fromFile = false)
	{
		DialogLines.Insert(index, string.Empty);
		// Entries read from a file get positional ids counted from zero, and new entries get
		// "UNIQUE_ID".
		LineIDs.Insert(index, fromFile ? "LINE_" + index : "UNIQUE_ID");
		DialogTypes.Insert(index, type);
		// Answers get only an answer-type box and every other kind gets only emotion boxes; the
		// unused slots hold null so all lists keep the same length.
		NPCEmotion.Insert(index, type == EntryType.ANSWER ? null : new ComboBox(rect, Emotions, style, "NPC emotion"));
		PlayerEmotion.Insert(index, type == EntryType.ANSWER ? null : new ComboBox(rect, Emotions, style, "Player emotion"));
		AnswerType.Insert(index, type != EntryType.ANSWER ? null : new ComboBox(rect, Enum.GetNames(typeof(DialogAnswerLine.AnswerTypes)), style, "Answer type"));
		
		if (!fromFile)
		{
			switch (type)
			{
				case EntryType.QUESTION:
					DialogLines[index] = string.Empty;
					
					// Each answer lands after the previous answer and its line. A question at 0
					// gets answers at 1 and 3, with answer lines at 2 and 4.
					for (var i = 1; i <= 2; i++)
					{
						AddEntry(EntryType.ANSWER, index + i, false);
						index = index + 1;
					}
					
					break;
					
				case EntryType.ANSWER:
					DialogLines[index] = string.Empty;
					AddEntry(EntryType.ANSWER_LINE, index + 1, false);
					break;
					
				case EntryType.ANSWER_LINE:
					DialogLines[index] = string.Empty;
					break;
			}
		}
	}

	/// <summary>
	/// This removes only the one index; the answers or lines under it stay in place.
	/// </summary>
	public void RemoveEntry(int index)
	{
		DialogLines.RemoveAt(index);
		LineIDs.RemoveAt(index);
		DialogTypes.RemoveAt(index);	
		NPCEmotion.RemoveAt(index);	
		PlayerEmotion.RemoveAt(index);
		AnswerType.RemoveAt(index);	
	}

	public int NumberOfAnswers(int questionIndex)
	{
		int numberOfAnswers = 0;

		for (var i = questionIndex + 1; i < DialogLines.Count; i++)
		{
			if (DialogTypes[i] == EntryType.ANSWER)
			{
				numberOfAnswers = numberOfAnswers + 1;
			}
			else if (DialogTypes[i] == EntryType.QUESTION || DialogTypes[i] == EntryType.LINE)
			{
				break;
			}
		}

		return numberOfAnswers;
	}
	
	/// <summary>
	/// Returns the exclusive end index of the question's block, which is Count when the block runs
	/// to the end, or 0 if the question is the last entry.
	/// </summary>
	public int NumberOfQuestionLines(int questionIndex)
	{	
		for (var i = questionIndex + 1; i < DialogLines.Count; i++)
		{
			if (DialogTypes[i] == EntryType.QUESTION || DialogTypes[i] == EntryType.LINE)
			{
				return i;
			}
			
			else if (i == DialogLines.Count - 1)
			{
				return i + 1;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns the exclusive end of the answer's block, meaning the next question, line or answer,
	/// or Count at the end.
	/// </summary>
	public int NumberOfAnswerLines(int answerIndex)
	{	
		for (var i = answerIndex + 1; i < DialogLines.Count; i++)
		{
			if (DialogTypes[i]== EntryType.QUESTION || DialogTypes[i] == EntryType.LINE || DialogTypes[i] == EntryType.ANSWER)
			{
				return i;
			}
			
			else if (i == DialogLines.Count - 1)
			{
				return i + 1;
			}
		}
		
		return 0;
	}
	
	public void Clear()
	{
		DialogLines.Clear();
		LineIDs.Clear();
		DialogTypes.Clear();
		NPCEmotion.Clear();
		PlayerEmotion.Clear();
		AnswerType.Clear();
	}
}
