/*
 * A node in a linked dialog chain that holds raw text, the next line and a back-link to the line
 * before. ProcessLine derives CleanText by stripping leading emotion tags into NPCEmotion and
 * PlayerEmotion and then applying dynamic quest data. It then recurses into the next line and, for
 * questions, into each answer, so a single call on the head processes the whole tree.
 */
using UnityEngine;

public class DialogLine
{
	public enum DialogLineType
	{
		Normal,
		Question,
		Answer
	}

	/// <summary>
	/// Stays Normal unless a DialogQuestionLine constructor sets it to Question.
	/// </summary>
	protected DialogLineType lineType;
	protected string text = string.Empty;
	protected string cleanText = string.Empty;
	protected string npcEmotion = string.Empty;
	protected string playerEmotion = string.Empty;
	protected DialogLine parentLine;
	protected DialogLine nextLine;

	public DialogLine(string _text)
	{
		text = _text;
	}

	/// <summary>
	/// Sets the next line's back-link, so _nextLine must not be null.
	/// </summary>
	public DialogLine(string _text, DialogLine _nextLine)
	{
		text = _text;
		nextLine = _nextLine;
		nextLine.ParentLine = this;
	}

	public DialogLineType LineType { get { return lineType; } }
	public string Text { get { return text; } set { text = value; } }
	public string CleanText { get { return cleanText; } set { cleanText = value; } }
	public string NPCEmotion { get { return npcEmotion; } set { npcEmotion = value; } }
	public string PlayerEmotion { get { return playerEmotion; } set { playerEmotion = value; } }
	public DialogLine ParentLine { get { return parentLine; } set { parentLine = value; } }
	public DialogLine NextLine { get { return nextLine; } }

	public void ProcessLine(NPC npc)
	{
		cleanText = text;

		ProcessEmotions();
		// Uses the quest manager's last requested quest, or null when none has been requested.
		cleanText = cleanText.ProcessDynamicQuest(Manager<QuestManager>.Instance.LastRequestedQuest != null ? Manager<QuestManager>.Instance.LastRequestedQuest.DynamicQuest : null);

		if (nextLine != null)
		{
			nextLine.ProcessLine(npc);
		}

		if (lineType == DialogLineType.Question)
		{
			// The cast relies on Question being set only by DialogQuestionLine.
			foreach (DialogLine someLine in ((DialogQuestionLine)this).Answers)
			{
				someLine.ProcessLine(npc);
			}
		}
	}

	/// <summary>
	/// Tags are found anywhere but removed from index 0, so they are expected at the start, with
	/// the "[player_…]" tag first, as AddLine writes them. "[player_" plus "]" is 9 characters, so
	/// "[player_abcd][x]Hi" loses 13 and then 3 characters, leaving "Hi". Only the first matching
	/// emotion in each loop is taken.
	/// </summary>
	private void ProcessEmotions()
	{
		npcEmotion = string.Empty;
		playerEmotion = string.Empty;

		foreach (Dialog.Emotions emotion in System.Enum.GetValues(typeof(Dialog.Emotions)))
		{
			string str = emotion.ToString().ToLower();

			if (cleanText.Contains("[player_" + str + "]") == true)
			{
				cleanText = cleanText.Remove(0, str.Length + 9);
				playerEmotion = str;
				break;
			}
		}

		foreach (Dialog.Emotions emotion in System.Enum.GetValues(typeof(Dialog.Emotions)))
		{
			string str = emotion.ToString().ToLower();

			if (cleanText.Contains("[" + str + "]") == true)
			{
				cleanText = cleanText.Remove(0, str.Length + 2);
				npcEmotion = str;
				break;
			}
		}
	}
}
