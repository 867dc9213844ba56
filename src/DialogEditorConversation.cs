/*
 * Holds an ordered list of dialog lines in which a Question is followed by its Answers and each
 * Answer by its AnswerLines, and keeps that grouping when lines are inserted or removed. It loads
 * from and saves to an ArrayList of per-line hashtables through the saveData it inherits from
 * SavableArrayList. A read cursor walks the lines for playback. Combo boxes are built once for
 * each line and are then handled on every pass while the conversation is folded out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogEditorConversation : SavableArrayList 
{
	private List<DialogEditorLine> lines = new List<DialogEditorLine>();
	private bool foldOut = true;
	/// <summary>
	/// Read cursor; once it equals lines.Count, IsLastLine is true and CurrentLineRead yields null.
	/// </summary>
	private int currentLineReadIndex;
	
	public DialogEditorConversation()
	{
	}

	public DialogEditorConversation(ArrayList conversationData)
	{
		SetList(conversationData);
	}
	
	public List<DialogEditorLine> Lines
	{
		get { return lines; }
	}

	public bool FoldOut
	{
		get { return foldOut; }
		set { foldOut = value; }
	}

	public int CurrentLineReadIndex
	{
		get { return currentLineReadIndex; }
		set { currentLineReadIndex = value; }
	}

	public DialogEditorLine CurrentLineRead
	{
		get { return currentLineReadIndex < lines.Count ? lines[currentLineReadIndex] : null; }
	}	
	
	public bool IsLastLine
	{
		get { return CurrentLineReadIndex == lines.Count; }
	}
	
	public void InsertLine(int index, DialogEditorLine.Types type, bool fromData = false)
	{
		lines.Insert(index, new DialogEditorLine(type));
		
		// Lines loaded from data skip the automatic children, because the data already holds its
		// own answers and answer lines.
		if (!fromData)
		{
			switch (type)
			{
				case DialogEditorLine.Types.Question:
					
					// Each answer is placed after the previous answer and its answer line. With
					// index 3 and MinimumAnswers 2, the first answer lands at 4 with its line at
					// 5, and the second lands at 6 with its line at 7.
					for (var i = 1; i <= Manager<DialogEditorManager>.Instance.MinimumAnswers; i++)
					{
						InsertLine(index + i, DialogEditorLine.Types.Answer);
						index += 1;
					}
					
					break;
					
				case DialogEditorLine.Types.Answer:
					InsertLine(index + 1, DialogEditorLine.Types.AnswerLine);
					break;
			}
		}
	}

	public void InsertLine(int index, Hashtable lineData)
	{
		if (lineData.IsFilled())
		{
			// Max caps the insert index at Count, so loaded lines are in effect always appended
			// in saved order.
			lines.Insert(index.Max(lines.Count), new DialogEditorLine(lineData));
		}
	}
	
	public void RemoveLine(DialogEditorLine line)
	{
		var index = lines.IndexOf(line);
		
		switch(line.Type)
		{
			case DialogEditorLine.Types.Question:
				// NumberOfQuestionLines returns the end index of the block, not a count. It
				// returns 0 when the question is the last line, and Max then turns that into index
				// + 1 so only the question itself is removed.
				RemoveLines(index, Math.Max(NumberOfQuestionLines(index), index + 1));
				break;
				
			case DialogEditorLine.Types.Answer:
				RemoveLines(index, Math.Max(NumberOfAnswerLines(index), index + 1));
				break;
				
			default:
				RemoveLine(index);
				break;
		}	
	}
	
	private void RemoveLines(int startIndex, int endIndex)
	{
		// Lines are removed from last to first so the indexes still to be removed keep pointing at
		// the same lines.
		for (var i = endIndex - 1; i >= startIndex; i--)
		{
			RemoveLine(i);
		}		
	}
	
	private void RemoveLine(int index)
	{
		lines[index].Clear();
		lines.RemoveAt(index);	
	}
	
	/// <summary>
	/// Answer lines are skipped; counting stops at the first Line or Question after the question.
	/// </summary>
	public int NumberOfAnswers(int questionIndex)
	{
		var numberOfAnswers = 0;

		for (var i = questionIndex + 1; i < lines.Count; i++)
		{
			if (lines[i].Type == DialogEditorLine.Types.Answer)
			{
				numberOfAnswers = numberOfAnswers + 1;
			}
			
			else if (lines[i].Type != DialogEditorLine.Types.AnswerLine)
			{
				break;
			}
		}

		return numberOfAnswers;
	}
	
	/// <summary>
	/// Returns the exclusive end index of the question's block: the first later Line or Question,
	/// or Count if the list runs out, or 0 if the question is last. For [Q, A, AL, A, AL, L] with
	/// the question at 0, the result is 5.
	/// </summary>
	public int NumberOfQuestionLines(int questionIndex)
	{	
		for (var i = questionIndex + 1; i < lines.Count; i++)
		{
			if (lines[i].Type == DialogEditorLine.Types.Question || lines[i].Type == DialogEditorLine.Types.Line)
			{
				return i;
			}
			
			else if (i == lines.Count - 1)
			{
				return lines.Count;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns the exclusive end of the answer's block: the first later line that is not an
	/// AnswerLine, or Count. For [Q, A, AL, A] with the answer at 1, the result is 3.
	/// </summary>
	public int NumberOfAnswerLines(int answerIndex)
	{	
		for (var i = answerIndex + 1; i < lines.Count; i++)
		{
			if (lines[i].Type != DialogEditorLine.Types.AnswerLine)
			{
				return i;
			}
			
			else if (i == lines.Count - 1)
			{
				return lines.Count;
			}
		}
		
		return 0;
	}
	
	protected override void SetList()
	{
		for (var i = 0; i < saveData.Count; i++)
		{
			InsertLine(i, saveData.GetHashtable(i));
		}
	}
	
	public override ArrayList GetList()
	{
		// The data is rebuilt from the current lines on every save, so removed lines drop out.
		saveData.Clear();
		
		foreach(var line in lines)
		{
			saveData.Add(line.GetData());
		}
	
		return base.GetList();
	}

	public void Clear()
	{
		lines.Clear(l => l.Clear());			
        lines = null;
	}

	public void InitializeComboBoxes(Dictionary<String, Rect> rectangles, string[] emotions, GUIStyle style)
	{
		// Only lines without boxes are initialized, so calling this again after adding lines keeps
		// the boxes of existing lines.
		lines.HandleAction(l => !l.comboBoxInitialized,	l => l.InitializeComboBoxes(rectangles, emotions, style));
	}
	
	public void HandleComboBoxes()
	{
		if (foldOut)
		{
			lines.HandleActionReversed(l => l.HandleComboBoxes());		
		}
	}
}
