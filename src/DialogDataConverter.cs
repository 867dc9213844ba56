/*
 * Parses a text asset of pipe-delimited rows into per-level dictionaries that map a conversation
 * type to a chain of DialogLine objects. Convert groups comma-separated entries by conversation id
 * and level, and AddLine flattens each entry into a "type|text[|extra]" string in a shared list.
 * AddConversation hands that list to ConvertDialog, which consumes it from the front recursively.
 * ConvertQuestion, ConvertAnswer and ConvertAnswerLine pull answers and their reply lines off the
 * same list. The static fields carry the target collection and the current level between these
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogDataConverter
{
	/// <summary>
	/// Set by each Convert call to the caller's list; AddConversation writes into it by level.
	/// </summary>
	private static List<Dictionary<DialogData.DialogDataTypes, DialogLine>> conversations = null;
	/// <summary>
	/// Level whose dictionary receives flushed conversations; it is static and Convert does not
	/// reset it, so its value carries over between calls.
	/// </summary>
	private static int previousIndex = 0;

	public static void Convert(List<Dictionary<DialogData.DialogDataTypes, DialogLine>> conversationsDictionary, TextAsset textFile, bool produceWarning = true)
	{
		if (produceWarning == true)
		{
			Debug.LogWarning(string.Format("Playing deprecated dialog [{0}]", textFile.name));
		}

		conversations = conversationsDictionary;

		string[] elements = textFile.text.Split('\n');

		for (int i = 0; i < elements.Length; i++)
		{
			string[] pipeData = elements[i].Split('|');

			// Rows whose first field is not "DialogData" are ignored.
			switch (pipeData[0])
			{
				case "DialogData":
					string[] conversationData = pipeData[1].Split(',');

					string currentConversation = string.Empty;
					List<string> dialogList = new List<string>();

					foreach (string entry in conversationData)
					{
						// Each entry has the form id#level=type/text[/...]; entries without '='
						// are skipped.
						string[] equalsData = entry.Split('=');

						if (equalsData.Length > 1)
						{
							string[] hashData = equalsData[0].Split('#');

							int levelIndex = HandleData.StringToInt(0, hashData[1]);

							bool addConversation = false;

							// A new dictionary is appended only when levelIndex is not yet
							// covered, one per change of level.
							if (levelIndex != previousIndex)
							{
								if (levelIndex >= conversations.Count)
								{
									conversations.Add(new Dictionary<DialogData.DialogDataTypes, DialogLine>());
								}

								addConversation = true;
							}

							if (currentConversation != hashData[0] || addConversation == true)
							{
								if (string.IsNullOrEmpty(currentConversation) == false)
								{
									AddConversation(currentConversation, dialogList);
								}

								currentConversation = hashData[0];
							}

							// previousIndex moves only after the flush above, so the running
							// conversation is stored under its old level.
							if (addConversation == true)
							{
								previousIndex = levelIndex;
							}

							AddLine(dialogList, equalsData[1].Split('/'));
						}
					}

					// Flushes the last conversation of the row.
					AddConversation(currentConversation, dialogList);
					break;

				default:
					break;
			}
		}
	}

	private static void AddLine(List<string> dialogList, string[] data)
	{
		// This first field is read back later as the DialogEntry.EntryType.
		int lineIndex = HandleData.StringToInt(0, data[0]);
		string line = ConvertString(data[1]);
		// Four fields carry two emotion ids, the player's then the NPC's, as DialogCreator writes
		// them; three fields carry animation data, and two fields carry neither.
		int playerEmotion = data.Length == 4 ? HandleData.StringToInt(0, data[2]) : -1;
		int npcEmotion = data.Length == 4 ? HandleData.StringToInt(0, data[3]) : -1;

		// The player's emotion gets the "[player_" prefix and the NPC's a bare tag, so tag order
		// in the text is player tag, then plain tag.
		string playerEmotionString = playerEmotion >= 0 ? "[player_" + ((Dialog.Emotions)playerEmotion).ToString().ToLower() + "]" : string.Empty;
		string npcEmotionString = npcEmotion >= 0 ? "[" + ((Dialog.Emotions)npcEmotion).ToString().ToLower() + "]" : string.Empty;

		// The third field follows a pipe, and ConvertAnswer reads that slot as an answer type. For
		// example, data ["0","Hi; you"] gives "0|Hi, you".
		string animations = data.Length == 3 ? "|" + data[2] : string.Empty;

		string lineText = playerEmotionString + npcEmotionString + line;

		dialogList.Add(lineIndex + "|" + lineText + animations);
	}

	private static void AddConversation(string id, List<string> dialogList)
	{
		// The first character is kept and the rest lowercased, so "INTRO" parses as "Intro";
		// Enum.Parse throws if no name matches.
		DialogData.DialogDataTypes conversationType = (DialogData.DialogDataTypes)System.Enum.Parse(typeof(DialogData.DialogDataTypes), id[0] + id.Substring(1).ToLower());

		DialogLine conversation = null;

		if (dialogList.IsFilled() == true)
		{
			conversation = ConvertDialog(dialogList, dialogList[0].Split('|'));
		}

		if (conversation != null)
		{
			// Dictionary.Add throws if one conversation type appears twice at the same level.
			conversations[previousIndex].Add(conversationType, conversation);
		}

		// Cleared so the list can be reused for the next conversation.
		dialogList.Clear();
	}

	private static DialogLine ConvertDialog(List<string> list, string[] data)
	{
		DialogEntry.EntryType entryType = (DialogEntry.EntryType)HandleData.StringToInt(0, data[0]);

		string line = data[1];

		// Each call consumes the head entry, so the shared list shrinks by one per call; an entry
		// of any type that is last in the list becomes a plain line.
		list.RemoveAt(0);

		if (list.IsFilled() == true)
		{
			switch (entryType)
			{
				case DialogEntry.EntryType.LINE:
					return new DialogLine(line, ConvertDialog(list, list[0].Split('|')));

				case DialogEntry.EntryType.QUESTION:
					// Answers are taken until an entry that is not ANSWER; whatever remains after
					// them becomes the line after the question.
					DialogAnswerLine[] answers = ConvertQuestion(list);

					if (list.IsFilled() == true)
					{
						return new DialogQuestionLine(line, answers, ConvertDialog(list, list[0].Split('|')));
					}
					else
					{
						return new DialogQuestionLine(line, answers);
					}

				default:
					Debug.LogError("Incorrect dialog entry");
					return new DialogLine(string.Empty, ConvertDialog(list, list[0].Split('|')));
			}
		}
		else
		{
			return new DialogLine(line);
		}
	}

	private static DialogLine ConvertAnswerLine(List<string> list, string line)
	{
		// Removes the entry whose text was passed in, then chains while the next entry is
		// ANSWER_LINE, so the first line after an answer is taken whatever its type.
		list.RemoveAt(0);

		if (list.IsFilled() == true)
		{
			DialogEntry.EntryType entryType = (DialogEntry.EntryType)HandleData.StringToInt(0, list[0].Split('|')[0]);

			if (entryType == DialogEntry.EntryType.ANSWER_LINE)
			{
				return new DialogLine(line, ConvertAnswerLine(list, list[0].Split('|')[1]));
			}
			else
			{
				return new DialogLine(line);
			}
		}
		else
		{
			return new DialogLine(line);
		}
	}

	private static DialogAnswerLine[] ConvertQuestion(List<string> list)
	{
		List<DialogAnswerLine> answers = new List<DialogAnswerLine>();

		bool complete = false;

		while (complete == false)
		{
			DialogAnswerLine convertedAnswer = (list.IsFilled() == true) ? ConvertAnswer(list, list[0].Split('|')) : null;

			if (convertedAnswer != null)
			{
				answers.Add(convertedAnswer);
			}
			else
			{
				complete = true;
			}
		}
		return answers.ToArray();
	}

	private static DialogAnswerLine ConvertAnswer(List<string> list, string[] data)
	{
		DialogEntry.EntryType entryType = (DialogEntry.EntryType)HandleData.StringToInt(0, data[0]);

		string answer = data[1];

		if (entryType != DialogEntry.EntryType.ANSWER)
		{
			// Returning null without removing the entry ends ConvertQuestion's loop and leaves the
			// entry for ConvertDialog.
			return null;
		}

		list.RemoveAt(0);

		// An answer must be followed by at least one entry, which becomes its first reply line.
		DialogAnswerLine result = new DialogAnswerLine(answer, ConvertAnswerLine(list, list[0].Split('|')[1]));

		if (data.Length > 2)
		{
			result.AnswerType = (DialogAnswerLine.AnswerTypes)HandleData.StringToInt(0, data[2]);
		}

		return result;
	}

	private static string ConvertString(string input)
	{
		// Commas separate entries in the file, so a semicolon is written for a literal comma and
		// "~n" for a line break.
		input = input.Replace("~n", "\n");
		input = input.Replace(";", ",");
		return input;
	}
}
