/*
 * One line of a conversation: its id, text and kind, an answer type used by answers, and an
 * optional player emotion and an optional NPC emotion. It round-trips through a hashtable in which
 * each emotion key exists only when that emotion is set. It can also render the text with emotion
 * tags in front. InitializeComboBoxes builds its three boxes; HandleComboBoxes then draws them and
 * copies the selections back into the fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogEditorLine : SavableHashtable 
{
	/// <summary>
	/// The kind is saved as its int value, so reordering these members changes how saved lines
	/// load.
	/// </summary>
	public enum Types { Line, Question, Answer, AnswerLine };
	public bool comboBoxInitialized;
	public ComboBox npcEmotionBox, playerEmotionBox, answerTypeBox;
	string id = "UNIQUE_ID";
	string line = string.Empty;
	Types type;
	DialogAnswerLine.AnswerTypes answerType;
	bool hasPlayerEmotion = false;
	Dialog.Emotions playerEmotion;
	bool hasNPCEmotion = false;
	Dialog.Emotions npcEmotion;

	public DialogEditorLine(Types type)
	{
		this.type = type;
	}
	
	public DialogEditorLine(Hashtable lineData)
	{
		SetData(lineData);
	}
	
	public string Id
	{
		get { return id; }
		set { id = value; }
	}
	
	public Types Type
	{
		get { return type; }
		set { type = value; }
	}
	
	public string Line
	{
		get { return line; }
		set { line = value; }
	}
	
	public DialogAnswerLine.AnswerTypes AnswerType
	{
		get { return answerType; }
		set { answerType = value; }
	}
	
	public bool HasPlayerEmotion
	{
		get { return hasPlayerEmotion; }
		set { hasPlayerEmotion = value; }
	}

	public Dialog.Emotions PlayerEmotion
	{
		get { return playerEmotion; }
		set { playerEmotion = value; }
	}
	
	public string PlayerEmotionFormatted
	{
		// An emotion named X is written as "[player_x]"; with no player emotion the result is
		// empty.
		get { return hasPlayerEmotion ? string.Format("[player_{0}]", playerEmotion.ToString().ToLower()) : string.Empty; }
	}
	
	public bool HasNPCEmotion
	{
		get { return hasNPCEmotion; }
		set { hasNPCEmotion = value; }
	}
	
	public Dialog.Emotions NPCEmotion
	{
		get { return npcEmotion; }
		set { npcEmotion = value; }
	}

	public string NPCEmotionFormatted
	{
		get { return hasNPCEmotion ? string.Format("[{0}]", npcEmotion.ToString().ToLower()) : string.Empty; }
	}
	
	public string LineFormatted
	{
		// The player tag comes first, then the NPC tag, then the text, as in "[player_x][y]text".
		get { return string.Format("{0}{1}{2}", PlayerEmotionFormatted, NPCEmotionFormatted, line); }
	}

	protected override void SetData()
	{
		id = saveData.Get("Id");
		type = (Types)saveData.Get("Type").Parse(0);
		line = saveData.Get("Line");
		answerType = (DialogAnswerLine.AnswerTypes)saveData.Get("AnswerType").Parse(0);
		// The presence of the key, not its value, marks an emotion as set; when the key is missing
		// the field keeps its current value.
		hasPlayerEmotion = saveData.ContainsKey("PlayerEmotion");
		playerEmotion = hasPlayerEmotion ? (Dialog.Emotions)saveData.Get("PlayerEmotion").Parse(0) : playerEmotion;
		hasNPCEmotion = saveData.ContainsKey("NPCEmotion");
		npcEmotion = hasNPCEmotion ? (Dialog.Emotions)saveData.Get("NPCEmotion").Parse(0) : npcEmotion;	
	}
	
	public override Hashtable GetData()
	{
		saveData.Set("Id", id);
		saveData.Set("Type", (int)type);
		saveData.Set("Line", line);
		// AnswerType is stored only for Answer lines.
		saveData.SetIf("AnswerType", answerType, type == Types.Answer );
		saveData.SetIf("PlayerEmotion", (int)playerEmotion, hasPlayerEmotion);
		saveData.SetIf("NPCEmotion", (int)npcEmotion, hasNPCEmotion);
		
		return base.GetData();
	}

	public void Clear()
	{
		id = string.Empty;
		line = string.Empty;
	}

	public void InitializeComboBoxes(Dictionary<String, Rect> rectangles, string[] emotions, GUIStyle style)
	{
		Rect rect = new Rect(0f, 0f, 0f, 0f);	
		npcEmotionBox = new ComboBox(rect, emotions, style, "NPC emotion");	
		// Emotion boxes are offset by one from the enum: index -1 shows the start text, 0 means no
		// emotion, and n + 1 means emotion n.
		npcEmotionBox.Index = hasNPCEmotion ? (int)npcEmotion + 1 : -1;	
		playerEmotionBox = new ComboBox(rect, emotions, style, "Player emotion");	
		playerEmotionBox.Index = hasPlayerEmotion ? (int)playerEmotion + 1 : -1;
		answerTypeBox = new ComboBox(rect, Enum.GetNames(typeof(DialogAnswerLine.AnswerTypes)), style, "Answer type");
		answerTypeBox.Index = (int)answerType;	
		comboBoxInitialized = true;
	}
	
	public void HandleComboBoxes()
	{	
		if(type == Types.Answer)
		{
			answerTypeBox.Show();	
			
			// An index of -1 leaves the answer type unchanged.
			if (!answerTypeBox.Index.IsNegative())
			{
				answerType = (DialogAnswerLine.AnswerTypes)answerTypeBox.Index;
			}
		}
		else
		{
			npcEmotionBox.Show();
			playerEmotionBox.Show();
			
			// Box index 0 or -1 clears the emotion; index 3 sets emotion 2.
			if (!(npcEmotionBox.Index - 1).IsNegative())
			{
				hasNPCEmotion = true;
				npcEmotion = (Dialog.Emotions)(npcEmotionBox.Index - 1);
			}
			else 
			{
				hasNPCEmotion = false;
			}
			
			if (!(playerEmotionBox.Index - 1).IsNegative())
			{
				hasPlayerEmotion = true;
				playerEmotion =	(Dialog.Emotions)(playerEmotionBox.Index - 1);
			}
			else 
			{
				hasPlayerEmotion = false;
			}
		}
	}
}
