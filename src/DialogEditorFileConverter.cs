/*
 * Fills a DialogEditorFile from a line-based text format. Rows are split on newlines and columns
 * on '|'. A "DialogSettings" row holds comma-separated KEY=value pairs, and "DialogData" rows hold
 * entries of the form KIND#part=type/text/values. Each data entry appends a line to the base,
 * complete or incomplete conversation of its part, and DialogParts grows as higher parts appear.
 */
using System;
using System.Collections.Generic;

public class DialogEditorFileConverter
{	
	private static Dictionary<string, int> columnIndices, headerIndices, dialogNeededIndices;
	
	/// <summary>
	/// The text may itself hold "/", so every part between the type and the trailing value fields
	/// is joined back into the text: "0/a/b/1/2" with two value fields gives "0", "a/b", "1", "2".
	/// </summary>
	public static string[] JoinText(string[] lineSettings, int valueCount)
	{
		// Text is rejoined only when there are more parts than the type, one text part and the
		// value fields.
		if (lineSettings.Length > 2 + valueCount)
		{
			var textCount = lineSettings.Length - 1 - valueCount;
			var parts = new List<string>(lineSettings);
			parts[1] = string.Join("/", lineSettings, 1, textCount);
			parts.RemoveRange(2, textCount - 1);
			return parts.ToArray();
		}
		return lineSettings;
	}
	
	public static void Convert(string fileData, DialogEditorFile file)
	{
		var rows = fileData.Split('\n');
		
		foreach(var row in rows)
		{
			var columns = row.Split('|');
			
			// Rows whose first column is neither key are ignored.
			switch(columns[0])
			{
				case "DialogSettings":
					SetDialogSettings(columns[1].Split(','), file);
					break;
					
				case "DialogData":					
					SetDialogData(columns[1].Split(','), file);
					break;
			}
		}
	}

	private static void SetDialogSettings(string[] columns, DialogEditorFile file)
	{		
		foreach(var column in columns)
		{
			var data = column.Split('=');

			switch(data[0])
			{
				case "NPC_TYPE":
					file.NPCType = (NPC.NPCType)HandleData.StringToInt(0, data[1]);
					break;
					
				case "DIALOG_ID":
					file.Id = data[1];
					break;

				case "DIALOG_TYPE":
					// This is assigned through the property, so a Quest type creates the part
					// lists that COMPLETE and INCOMPLETE entries index into.
					file.DialogType = (Dialog.DialogTypes)HandleData.StringToInt(0, data[1]);
					break;
			}
		}		
	}
	
	private static void SetDialogData(string[] columns, DialogEditorFile file)
	{		
		foreach(var column in columns)
		{
			var data = column.Split('=');
			
			// Entries without '=' are skipped.
			if (data.Length > 1)
			{
				var lineId = data[0].Split('#');
				var lineSettings = data[1].Split('/');
				// The number after '#' is the part. "COMPLETE#2" selects part 2 and raises
				// DialogParts to at least 3.
				var dialogIndex = HandleData.StringToInt(0, lineId[1]);
				
				if (file.DialogParts < dialogIndex + 1)
				{
					// Raising DialogParts resizes the part lists, so dialogIndex becomes a valid
					// slot before it is used below.
					file.DialogParts = dialogIndex + 1;
				}
				
				DialogEditorConversation conversation = null;
				
				switch (lineId[0])
				{
					case "DIALOG": conversation = file.BaseDialog; break;
					case "COMPLETE": conversation = file.CompleteDialogs[dialogIndex]; break;
					case "INCOMPLETE": conversation = file.IncompleteDialogs[dialogIndex]; break;
				}
				
				var lineType = (DialogEditorLine.Types)HandleData.StringToInt(0, lineSettings[0]);				
				// Answers carry one trailing value, the answer type; all other kinds carry two,
				// the player emotion and the NPC emotion.
				lineSettings = JoinText(lineSettings, lineType != DialogEditorLine.Types.Answer ? 2 : 1);
				// fromData is true so no answers or answer lines are generated; those come from
				// the file's own entries.
				conversation.InsertLine(conversation.Lines.Count, lineType, true);
				
				var line = conversation.Lines.Last();
				// Ids are numbered by position starting from one: the first line becomes "LINE_1".
				line.Id = "LINE_" + conversation.Lines.Count;				
				line.Line = ConvertString(lineSettings[1]);
				
				if (lineSettings.Length > 2)
				{
					if (lineType != DialogEditorLine.Types.Answer)
					{
						// The +1 shift turns the -1 passed to StringToInt as a fallback into 0,
						// which means no emotion. A stored 2 becomes 3, which is positive, and is
						// kept as emotion 2.
						var playerEmotion = HandleData.StringToInt(-1, lineSettings[2]) + 1;
						line.HasPlayerEmotion = playerEmotion.IsPositive();
						
						if (line.HasPlayerEmotion)
						{
							line.PlayerEmotion = (Dialog.Emotions)(playerEmotion - 1);	
						}
						
						// Without a fourth field, the NPC emotion is treated as absent.
						var npcEmotion = lineSettings.Length > 3 ? HandleData.StringToInt(-1, lineSettings[3]) + 1 : 0;
						line.HasNPCEmotion = npcEmotion.IsPositive();
						
						if (line.HasNPCEmotion)
						{
							line.NPCEmotion = (Dialog.Emotions)(npcEmotion - 1);	
						}
					}
					else
					{
						line.AnswerType = (DialogAnswerLine.AnswerTypes)HandleData.StringToInt(0, lineSettings[2]);
					}
				}				
			}
		}
	}

	private static string ConvertString(string line)
	{
		// "~n" encodes a newline, and ';' stands in the text for ',', which separates entries in
		// data rows.
		line = line.Replace("~n", "\n");
		line = line.Replace(";", ",");
		return line;
	}
}
