/*
 * Holds one dialog file in the editor: an id, a dialog type, an NPC type, a base conversation and,
 * for Quest dialogs, per-part lists of complete and incomplete conversations whose length follows
 * DialogParts. The file is built from JSON text. When the JSON yields no filled hashtable, the
 * file is instead handed to DialogEditorFileConverter, which reads the pipe-separated format.
 * GetData writes everything back to a hashtable. InitializeComboBoxes must run before
 * HandleComboBoxes, which draws the boxes and writes the selections back into the type fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogEditorFile : SavableHashtable
{
	public ComboBox dialogTypeBox, npcTypeBox;
	private string id = "DialogID";
	private Dialog.DialogTypes dialogType;
	private NPC.NPCType npcType;
	private int dialogParts = 1;
	private DialogEditorConversation baseDialog = new DialogEditorConversation();
	/// <summary>
	/// These stay null until UpdateLists creates them; SetList fills them by slot index.
	/// </summary>
	private List<DialogEditorConversation> completeDialogs;
	private List<DialogEditorConversation> incompleteDialogs;
	
	public DialogEditorFile()
	{		
	}

	public DialogEditorFile(string fileData)
	{
		var hashtable = Prime31.Json.decode(fileData).ToHashtable();
		
		if (hashtable.IsFilled())
		{
			SetData(hashtable);
		}
		else
		{
			DialogEditorFileConverter.Convert(fileData, this);
		}
	}
	
	public string Id
	{
		get { return id; }
		set { id = value; }
	}
	
	public Dialog.DialogTypes DialogType
	{		
		get { return dialogType; }
		set 
		{ 
			// Changing to Quest resets the parts to one and sizes both part lists. Changing to any
			// other type empties both lists and clears each conversation in them.
			if (dialogType != value)
			{
			dialogType = value; 
			
				switch(dialogType)
				{
					case Dialog.DialogTypes.Quest: 
						// This assigns the field directly rather than the property, so UpdateLists
						// is called explicitly on the next line.
						dialogParts = 1;
						UpdateLists();
					break;
				
					default:
						completeDialogs.Clear(d => d.Clear());
						incompleteDialogs.Clear(d => d.Clear());
					break;
				}
			}
		}
	}
	
	public NPC.NPCType NPCType
	{		
		get { return npcType; }
		set { npcType = value; }
	}

	public int DialogParts
	{
		get { return dialogParts; }
		set 
		{ 
			if (dialogParts != value)
			{
				dialogParts = value;
				// Resizes both part lists to the new part count.
				UpdateLists();
			}
		}
	}
	
	public DialogEditorConversation BaseDialog
	{
		get { return baseDialog; }
		set { baseDialog = value; }
	}
	
	public List<DialogEditorConversation> CompleteDialogs
	{
		get { return completeDialogs; }
	}
	
	public List<DialogEditorConversation> IncompleteDialogs
	{
		get { return incompleteDialogs; }
	}
	
	private void UpdateLists()
	{
		// Empty lists are replaced with new ones before Update is given the part count.
		if (completeDialogs.IsEmpty())
		{
			completeDialogs = new List<DialogEditorConversation>();
		}
		
		if (incompleteDialogs.IsEmpty())
		{
			incompleteDialogs = new List<DialogEditorConversation>();
		}

		completeDialogs.Update(dialogParts);
		incompleteDialogs.Update(dialogParts);	
	}
	
	protected override void SetData()
	{
		id = saveData.Get("Id");
		// The enums are stored as ints and cast back here.
		dialogType = (Dialog.DialogTypes)saveData.Get("DialogType").Parse(0);
		npcType = (NPC.NPCType)saveData.Get("NPCType").Parse(0);
		dialogParts = saveData.Get("DialogParts").Parse(0);
		baseDialog = new DialogEditorConversation(saveData.GetArrayList("BaseDialog"));		
		// This must run before SetList, because SetList assigns into existing slots by index
		// instead of adding to the list.
		UpdateLists();		

		SetList(completeDialogs, saveData.GetArrayList("CompleteDialogs"));
		SetList(incompleteDialogs, saveData.GetArrayList("IncompleteDialogs"));		
	}
	
	private void SetList(List<DialogEditorConversation> conversations, ArrayList conversationData)
	{
		if (conversationData.IsFilled())
		{
			for (var i = 0; i < conversationData.Count; i++)
			{
				// This replaces slot i, so the saved array must not hold more entries than there
				// are part slots.
				conversations[i] = new DialogEditorConversation(conversationData[i].ToArrayList());
			}
		}
	}
	
	public override Hashtable GetData()
	{
		saveData.Set("Id", id);
		saveData.Set("DialogType", (int)dialogType);
		saveData.Set("NPCType", (int)npcType);
		saveData.Set("DialogParts", dialogParts);
		saveData.Set("BaseDialog", baseDialog.GetList());		
		// The part lists are written only for Quest dialogs whose lists are filled.
		saveData.SetIf("CompleteDialogs", GetList(completeDialogs), dialogType == Dialog.DialogTypes.Quest && completeDialogs.IsFilled());
		saveData.SetIf("IncompleteDialogs", GetList(incompleteDialogs), dialogType == Dialog.DialogTypes.Quest && incompleteDialogs.IsFilled());
		
		return base.GetData();
	}
	
	private ArrayList GetList(List<DialogEditorConversation> conversations)
	{
		if (conversations.IsEmpty())
		{
			// An empty list saves as null rather than as an empty array.
			return null;
		}
		
		var conversationData = new ArrayList();
		
		foreach(var conversation in conversations)
		{
			conversationData.Add(conversation.GetList());
		}
		
		return conversationData;
	}
	
	public void Close()
	{
		Clear();
	}
	
	public void Clear()
	{
		baseDialog.Clear();
		completeDialogs.Clear(d => d.Clear());
		incompleteDialogs.Clear(d => d.Clear());
		id = string.Empty;
		// After Clear, these references are null, so the file must be loaded again before further
		// use.
		baseDialog = null;
		completeDialogs = null;
		incompleteDialogs = null;
	}

	public void InitializeComboBoxes(Dictionary<String, Rect> rectangles, string[] emotions, GUIStyle style)
	{
		// Enum.GetNames lists names in value order, so the box index equals the enum's int value
		// when the values run 0, 1, 2 and so on.
		dialogTypeBox = new ComboBox(rectangles["DIALOG_TYPE"], Enum.GetNames(typeof(Dialog.DialogTypes)), style, string.Empty);
		npcTypeBox = new ComboBox(rectangles["NPC_TYPE"], Enum.GetNames(typeof(NPC.NPCType)), style, string.Empty);
		dialogTypeBox.Index = (int)dialogType;
		npcTypeBox.Index = (int)npcType;
		baseDialog.InitializeComboBoxes(rectangles, emotions, style);
		
		completeDialogs.HandleAction(
			c => c.InitializeComboBoxes(rectangles, emotions, style));
		
		incompleteDialogs.HandleAction(
			c => c.InitializeComboBoxes(rectangles, emotions, style));
	}

	public void HandleComboBoxes()
	{
		incompleteDialogs.HandleActionReversed(c => c.HandleComboBoxes());		
		completeDialogs.HandleActionReversed(c => c.HandleComboBoxes());	
		baseDialog.HandleComboBoxes();
		
		dialogTypeBox.Show();
		npcTypeBox.Show();		
		
		if (!dialogTypeBox.Index.IsNegative())
		{
			// This goes through the property, so picking a type also resizes or clears the part
			// lists, while npcType below is set on the field.
			DialogType = (Dialog.DialogTypes)dialogTypeBox.Index;
		}
		
		if (!npcTypeBox.Index.IsNegative())
		{
			npcType = (NPC.NPCType)npcTypeBox.Index;		
		}
	}
}
