/*
 * Counts, per dialog type, the dialog text assets stored under Resources "Data/Dialogs/<npcType>"
 * for one NPC type. Each asset name is split on '_' and must have three parts, or four parts whose
 * first part names this NPC type. The second part is the dialog type key. The constructor fills
 * the counts, and UpdateDialogCount rebuilds them from scratch.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogInformation
{
	private NPC.NPCType npcType;
	private Dictionary<string, int> dialogCount = new Dictionary<string, int>();

	public DialogInformation(NPC.NPCType _npcType)
	{
		npcType = _npcType;

		UpdateDialogCount();
	}

	public Dictionary<string, int> DialogCount { get { return dialogCount; } }

	public void UpdateDialogCount()
	{
		dialogCount.Clear();

		foreach (TextAsset dialogData in Resources.LoadAll("Data/Dialogs/" + npcType))
		{
			string[] dataSplit = dialogData.name.Split('_');

			if (dataSplit.Length == 3 || (dataSplit.Length == 4 && System.Enum.IsDefined(typeof(NPC.NPCType), dataSplit[0]) == true && (NPC.NPCType)System.Enum.Parse(typeof(NPC.NPCType), dataSplit[0]) == npcType))
			{
				// Names with an unknown type, or with the wrong shape, are logged and not counted.
				if (System.Enum.IsDefined(typeof(Dialog.DialogTypes), dataSplit[1]) == true)
				{
					if (dialogCount.ContainsKey(dataSplit[1]) == true)
					{
						dialogCount[dataSplit[1]]++;
					}
					else
					{
						dialogCount.Add(dataSplit[1], 1);
					}
				}
				else
				{
					Debug.LogError("Incorrect dialog type '" + dataSplit[1] + "' in filename '" + dialogData.name + "'");
				}
			}
			else
			{
				Debug.LogError("Incorrect filename '" + dialogData.name + "'");
			}
		}
	}
}
