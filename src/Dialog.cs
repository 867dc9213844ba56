using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;

/// <summary>
/// The <see cref="Dialog"/> class.
/// </summary>
public class Dialog : SavableHashtable
{
	/// <summary>
	/// The dialog types.
	/// </summary>
	public enum DialogTypes
	{
		ChitChat,
		Quest,
		Introduction,
		Conclusion,
		Delivery,
		Sell,
		Bank,
		Donate,
		Conversate,
		NeverMind,
		AskForReview
	}
	
	/// <summary>
	/// The emotions.
	/// </summary>
	public enum Emotions
	{
		Angry,
		AngryStomp,
		Curious,
		Happy,
		HappyClap,
		HappyWave,
		Sad,
		Scared,
		Sleepy,
		Stubborn,
		Wave
	}

	/// <summary>
	/// The current type.
	/// </summary>
	private DialogTypes currentType;
	
	/// <summary>
	/// The dialog data types.
	/// </summary>
	private DialogData.DialogDataTypes currentDataType;
	
	/// <summary>
	/// The first line.
	/// </summary>
	private DialogLine firstLine;
	
	/// <summary>
	/// The current line.
	/// </summary>
	private DialogLine currentLine;
	
	/// <summary>
	/// The npc.
	/// </summary>
	private NPC npc;

	/// <summary>
	/// The type of the dialog.
	/// </summary>
	private DialogTypes dialogType;

	/// <summary>
	/// The introduced.
	/// </summary>
	private bool introduced;
	
	/// <summary>
	/// The chit chat count.
	/// </summary>
	private int chitChatCount;
	
	/// <summary>
	/// The dialogs.
	/// </summary>
	private Dictionary<DialogTypes, List<DialogData>> dialogs = new Dictionary<DialogTypes, List<DialogData>>();
	
	/// <summary>
	/// The options of the dialog.
	/// </summary>
	private List<DialogTypes> dialogOptions = new List<DialogTypes>();
	
	/// <summary>
	/// The deliver object.
	/// </summary>
	private bool deliverObject = true;
	
	/// <summary>
	/// The state of the quest.
	/// </summary>
	private Quest.QuestStates questState = Quest.QuestStates.Active;
	
	/// <summary>
	/// The last checked chit chats.
	/// </summary>
	private List<string> lastUniqueChitChats = new List<string>();
	
	/// <summary>
	/// The last checked chit chat data.
	/// </summary>
	private ArrayList lastUniqueChitChatData = new ArrayList();

	/// <summary>
	/// Initializes a new instance of the <see cref="Dialog"/> class.
	/// </summary>
	/// <param name="_npc">Npc.</param>
	public Dialog(NPC _npc)
	{
		npc = _npc;
		LoadDialog();
	}

	/// <summary>
	/// Gets or sets the first line.
	/// </summary>
	/// <value>The first line.</value>
	public DialogLine FirstLine
	{
		get
		{
			return firstLine;
		}
		
		set
		{
			firstLine = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the current line.
	/// </summary>
	/// <value>The current line.</value>
	public DialogLine CurrentLine
	{
		get
		{
			return currentLine;
		}
		
		set
		{
			currentLine = value;
		}
	}
	
	/// <summary>
	/// Gets the npc.
	/// </summary>
	/// <value>The npc.</value>
	public NPC NPC
	{
		get
		{
			return npc;
		}
	}
	
	/// <summary>
	/// Gets the options of the dialog.
	/// </summary>
	/// <value>The options of the dialog.</value>
	public List<DialogTypes> DialogOptions
	{
		get
		{
			return dialogOptions;
		}
	}
	
	/// <summary>
	/// Gets the type of the dialog.
	/// </summary>
	/// <value>The type of the dialog.</value>
	public DialogTypes DialogType
	{
		get
		{
			return dialogType;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="Dialog"/> deliver object.
	/// </summary>
	/// <value><c>true</c> if deliver object; otherwise, <c>false</c>.</value>
	public bool DeliverObject
	{
		get
		{
			return deliverObject;
		}
		
		set
		{
			deliverObject = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the state of the quest.
	/// </summary>
	/// <value>The state of the quest.</value>
	public Quest.QuestStates QuestState
	{
		get
		{
			return questState;
		}
		
		set
		{
			questState = value;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this instance has introduced.
	/// </summary>
	/// <value><c>true</c> if this instance has introduced; otherwise, <c>false</c>.</value>
	public bool Introduced
	{
		get
		{
			return introduced;
		}
		
		set
		{
			introduced = value;
		}
	}
	
	/// <summary>
	/// Gets the current chit chat count.
	/// </summary>
	/// <value>The current chit chat count.</value>
	public int ChitChatCount
	{
		get
		{
			return chitChatCount;
		}
	}
	
	/// <summary>
	/// Gets the last unique chit chats.
	/// </summary>
	/// <value>The last unique chit chats.</value>
	public List<string> LastUniqueChitChats
	{
		get
		{
			return lastUniqueChitChats;
		}
	}

	/// <summary>
	/// Gets the  unique chit chats on a row count.
	/// </summary>
	/// <value>The unique chit chats on a row count.</value>
	public int UniqueChitChatsOnARow
	{
		get
		{
			// Size of the no-repeat window: all chit-chats up to 30. With 12 loaded, a chit-chat
			// can repeat only after all 12 have been shown.
			return dialogs[DialogTypes.ChitChat].Count < Constants.UNIQUE_CHITCHATS_ON_A_ROW ? dialogs[DialogTypes.ChitChat].Count : Constants.UNIQUE_CHITCHATS_ON_A_ROW;
		}
	}
	
	/// <summary>
	/// Gets the unique chit chats per day count.
	/// </summary>
	/// <value>The unique chit chats per day count.</value>
	public int UniqueChitChatsPerDay
	{
		get
		{
			// Daily limit is the chit-chat count capped at 5. Reads dialogs[ChitChat] directly, so
			// this throws when the NPC has no chit-chat files.
			return dialogs[DialogTypes.ChitChat].Count < Constants.UNIQUE_CHITCHATS_PER_DAY ? dialogs[DialogTypes.ChitChat].Count : Constants.UNIQUE_CHITCHATS_PER_DAY;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance has introduced.
	/// </summary>
	/// <value><c>true</c> if this instance has introduced; otherwise, <c>false</c>.</value>
	public bool HasIntroduced
	{
		get
		{
			return introduced;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance has a chit chat dialog.
	/// </summary>
	/// <value><c>true</c> if this instance has a chit chat dialog; otherwise, <c>false</c>.</value>
	public bool HasChitChat
	{
		get
		{
			return dialogs.ContainsKey(DialogTypes.ChitChat);
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance has a quest.
	/// </summary>
	/// <value><c>true</c> if this instance has a quest; otherwise, <c>false</c>.</value>
	public bool HasQuest
	{
		get
		{
			return Manager<QuestManager>.Instance.HasQuest(npc);
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance has a delivery.
	/// </summary>
	/// <value><c>true</c> if this instance has a delivery; otherwise, <c>false</c>.</value>
	public bool HasDelivery
	{
		get
		{
			return Manager<QuestManager>.Instance.HasObjective(Objective.ObjectiveTypes.Deliver, npc);
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance has a conversation.
	/// </summary>
	/// <value><c>true</c> if this instance has a conversation; otherwise, <c>false</c>.</value>
	public bool HasConversation
	{
		get
		{
			return Manager<QuestManager>.Instance.HasObjective(Objective.ObjectiveTypes.Conversate, npc);
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance can sell.
	/// </summary>
	/// <value><c>true</c> if this instance can sell; otherwise, <c>false</c>.</value>
	public bool CanSell
	{
		get
		{
			return npc.CanSell;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance can bank.
	/// </summary>
	/// <value><c>true</c> if this instance can bank; otherwise, <c>false</c>.</value>
	public bool CanBank
	{
		get
		{
			// Only this NPC type offers banking.
			return npc.npcType == global::NPC.NPCType.GeckoFemale;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance can donate.
	/// </summary>
	/// <value><c>true</c> if this instance can donate; otherwise, <c>false</c>.</value>
	public bool CanDonate
	{
		get
		{
			// Donating needs at least one collectable in the inventory and only this NPC type
			// accepts donations.
			return Manager<GameManager>.Instance.ItemSystem.Inventory.Objects.Find(i => i.CurrentStage.InformationData.Collectable) != null && npc.npcType == global::NPC.NPCType.Squirrel;
		}
	}
	
	/// <summary>
	/// Gets the quest.
	/// </summary>
	/// <value>The quest.</value>
	public Quest Quest
	{
		get
		{
			// Whichever quest the quest manager last requested, not necessarily one belonging to
			// this NPC.
			return Manager<QuestManager>.Instance.LastRequestedQuest;
		}
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is question.
	/// </summary>
	/// <value><c>true</c> if this instance is question; otherwise, <c>false</c>.</value>
	public bool IsQuestion
	{
		get
		{
			return currentLine != null && currentLine.LineType == DialogLine.DialogLineType.Question;
		}
	}

	/// <summary>
	/// Loads the dialog.
	/// </summary>
	public void LoadDialog()
	{
		// Files are expected as NPCType_DialogType_Id or NPCType_DialogType_Id_Theme.
		foreach (TextAsset dialogFile in Resources.LoadAll("Data/Dialogs/" + npc.npcType))
		{
			string[] dialogData = dialogFile.name.Split('_');
			
			// && binds tighter than ||, so three-part names skip the NPC-type check and only
			// four-part names must name this NPC.
			if (dialogData.Length == 3 || dialogData.Length == 4 && System.Enum.IsDefined(typeof(NPC.NPCType), dialogData[0]) && (NPC.NPCType)System.Enum.Parse(typeof(NPC.NPCType), dialogData[0]) == npc.npcType)
			{
				if (System.Enum.IsDefined(typeof(DialogTypes), dialogData[1]))
				{
					ItemInformationData.Themes theme = HandleData.StringToEnum(ItemInformationData.Themes.Default, dialogData.Length > 3 ? dialogData[3] : string.Empty);

					// Themed files whose theme event is not active are skipped, so they only load
					// if LoadDialog runs while the event is active.
					if (dialogData.Length > 3 && theme != ItemInformationData.Themes.Default && !Manager<ThemeEventManager>.Instance.GetEvent(theme).IsActive)
					{
						continue;
					}
					
					DialogTypes type = (DialogTypes)System.Enum.Parse(typeof(DialogTypes), dialogData[1]);
								
					if (!dialogs.ContainsKey(type))
					{
						dialogs.Add(type, new List<DialogData>());
					}
											
					// The third part becomes the dialog ID used by SetDialog lookups and by the
					// chit-chat no-repeat list.
					dialogs[type].Add(new DialogData(dialogData[2], dialogFile, dialogData.Length > 3 ? dialogData[3] : string.Empty));
				}
				else
				{
					Debug.LogError("Incorrect dialog type '" + dialogData[1] + "' in filename '" + dialogFile.name + "'");
				}
			}
			else
			{
				Debug.LogError("Incorrect filename '" + dialogFile.name + "'");
			}
		}
	}

	/// <summary>
	/// Determines whether this instance has dialog for the specified type.
	/// </summary>
	/// <returns><c>true</c> if this instance has dialog for the specified type; otherwise, <c>false</c>.</returns>
	/// <param name="type">Type.</param>
	public bool HasDialog(DialogTypes type)
	{
		if (!dialogs.ContainsKey(type))
		{
			Debug.LogError("Dialog of type '" + type + "' not found.");
			return false;
		}
		
		// Remembers the type so HandleComplete knows which completion step to run.
		currentType = type;
		return true;
	}
	
	/// <summary>
	/// Determines whether this instance has dialog for the specified type and dialog id.
	/// </summary>
	/// <returns><c>true</c> if this instance has dialog for the specified type and dialog id; otherwise, <c>false</c>.</returns>
	/// <param name="type">Type.</param>
	/// <param name="dialogId">Dialog identifyer.</param>
	public bool HasDialog(DialogTypes type, string dialogId)
	{
		return dialogs.ContainsKey(type) && dialogs[type].Find(d => d.Id == dialogId) != null;
	}

	/// <summary>
	/// Sets the first dialog for the specified type.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetDialog(DialogTypes type)
	{
		// Stores the requested type before any switch to Conclusion, so DialogType still reports
		// ChitChat.
		dialogType = type;
		
		// Once the daily limit is reached, a conclusion line is shown instead of a new chit-chat.
		if (type == DialogTypes.ChitChat && chitChatCount == UniqueChitChatsPerDay)
		{
			type = DialogTypes.Conclusion;
		}
		
		if (HasDialog(type))
		{
			if (type == DialogTypes.ChitChat)
			{
				// Oldest IDs are dropped first so that one slot is free for the pick below.
				while (lastUniqueChitChats.Count >= UniqueChitChatsOnARow)
				{
					lastUniqueChitChats.RemoveAt(0);
				}
				
				List<DialogData> chitChats = dialogs[type].FindAll(d => !lastUniqueChitChats.Contains(d.Id));
				
				if (chitChats.IsFilled())
				{
					DialogData dialogData = chitChats.RandomEntry();
					lastUniqueChitChats.Add(dialogData.Id);
					chitChatCount++;
					Manager<AnalyticsManager>.Instance.ReadChitChat(dialogData.Id, npc.LocalizedDisplayName);
					firstLine = dialogData.Load();
				}
				else
				{
					// When every chit-chat is still in the window, a conclusion is used without
					// counting toward the daily limit.
					type = DialogTypes.Conclusion;
					// Assumes Conclusion dialogs were loaded; otherwise the lookup throws.
					firstLine = dialogs[type].RandomEntry().Load();
				}
			}
			else
			{
				firstLine = dialogs[type].RandomEntry().Load();
			}

			firstLine.ProcessLine(npc);
			Reset();
		}
	}

	/// <summary>
	/// Sets a dialog with dialog id for the specified type.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifyer.</param>
	/// <param name="dialogDataType">Dialog data type.</param>
	/// <param name="dialogIndex">Dialog index.</param>
	public void SetDialog(DialogTypes type, string id, DialogData.DialogDataTypes dialogDataType = DialogData.DialogDataTypes.Dialog, int dialogIndex = 0)
	{
		dialogType = type;
		
		if (HasDialog(type))
		{
			DialogData dialogData = dialogs[type].Find(d => d.Id == id);

			Manager<AnalyticsManager>.Instance.StartedDialogWith(npc.LocalizedDisplayName);

			if (dialogData == null)
			{
				switch (dialogType)
				{
				case DialogTypes.Delivery:
					// A delivery with no matching ID falls back to the dialog with ID "Default".
					dialogData = dialogs[type].Find(d => d.Id == "Default");
					break;
				case DialogTypes.Quest:
				case DialogTypes.Conversate:
					// Resetting currentType makes the next HandleComplete run the chit-chat step
					// instead of quest handling.
					currentType = DialogTypes.ChitChat;
					Debug.LogError("Dialog with ID '" + id + "' not found.");
					return;
				}
			}
			
			currentDataType = dialogDataType;
			// For types without a fallback, a missing ID leaves dialogData null and this call
			// throws.
			firstLine = dialogData.Load(dialogDataType, dialogIndex);
			firstLine.ProcessLine(npc);
			Reset();
		}
	}

	/// <summary>
	/// Updates the dialog options to the possible options with the available dialogs.
	/// </summary>
	/// <returns>The dialog options.</returns>
	public List<DialogTypes> UpdateDialogOptions()
	{
		dialogOptions.Clear();
		
		if (Manager<TutorialManager>.Instance.QuestDialogOnly)
		{
			if (HasQuest)
			{
				dialogOptions.Add(DialogTypes.Quest);
			}
			
			// In quest-only tutorial mode, the NPC is marked introduced without the introduction
			// being shown.
			introduced = true;
		}
		else
		{
			if (!HasIntroduced)
			{
				HandleIntroduction();
			}
			else
			{
				if (npc.Role == NPC.NPCRole.Side && Manager<DataManager>.Instance.CanReview)
				{
					dialogOptions.Add(DialogTypes.AskForReview);
					// Counts each time the review option is offered, not each time it is accepted.
					Manager<DataManager>.Instance.ReviewAttempts++;
				}
				else
				{
					bool hasQuest = HasQuest;

					// A quest is shown as the only option when its tree starts immediately, or
					// when the last requested quest is a tutorial in a positive state.
					if (hasQuest && (Manager<QuestManager>.Instance.LastRequestedTree.StartImmediately || (Manager<QuestManager>.Instance.LastRequestedQuest != null && Manager<QuestManager>.Instance.LastRequestedQuest.Tutorial && ((int)Manager<QuestManager>.Instance.LastRequestedQuest.QuestState).IsPositive())))
					{
						if (HasDelivery)
						{
							dialogOptions.Add(DialogTypes.Delivery);
						}
						else if (HasConversation)
						{
							dialogOptions.Add(DialogTypes.Conversate);
						}
						else
						{
							dialogOptions.Add(DialogTypes.Quest);
							// The immediate start is consumed here so the next talk offers the
							// usual options.
							Manager<QuestManager>.Instance.LastRequestedTree.StartImmediately = false;
						}
					}
					else
					{
						if (HasChitChat)
						{
							dialogOptions.Add(DialogTypes.ChitChat);
						}
						
						if (HasDelivery)
						{
							dialogOptions.Add(DialogTypes.Delivery);
						}
						else if (HasConversation)
						{
							dialogOptions.Add(DialogTypes.Conversate);
						}
						else if (hasQuest && Manager<TutorialManager>.Instance.IsQuestAllowed)
						{
							dialogOptions.Add(DialogTypes.Quest);
						}
						
						if (CanSell)
						{
							dialogOptions.Add(DialogTypes.Sell);
						}
						
						if (CanBank)
						{
							dialogOptions.Add(DialogTypes.Bank);
						}
						
						if (CanDonate)
						{
							dialogOptions.Add(DialogTypes.Donate);
						}
						
						if (dialogOptions.Count > 1)
						{
							// NeverMind goes right after the first option, so the first entry
							// stays the default choice.
							dialogOptions.Insert(1, DialogTypes.NeverMind);
						}
						else if (dialogOptions.IsEmpty())
						{
							// An NPC with nothing to offer repeats its introduction.
							HandleIntroduction();
						}
					}
				}
			}
		}
		
		return dialogOptions;
	}
	
	/// <summary>
	/// Handles the introduction.
	/// </summary>
	private void HandleIntroduction()
	{
		dialogOptions.Add(DialogTypes.Introduction);
		introduced = true;

		if (HasConversation)
		{
			// Assumes GetObjective returns the objective HasConversation just found; a null result
			// would throw.
			Quest quest = Manager<QuestManager>.Instance.GetObjective(Objective.ObjectiveTypes.Conversate, npc).ActiveQuest;
			
			foreach (Objective objective in quest.CurrentObjectives)
			{
				// Only introduction-type conversation objectives aimed at this NPC type advance
				// here.
				if (objective.ObjectiveType == Objective.ObjectiveTypes.Conversate && ((ObjectiveConversate)objective).Target == npc.npcType && ((ObjectiveConversate)objective).ConversationType == ObjectiveConversate.ConversationTypes.Introduction)
				{
					((ObjectiveConversate)objective).HandleProgress();
				}
			}
		}
	}

	/// <summary>
	/// Handles the completion of the dialog.
	/// </summary>
	public void HandleComplete()
	{
		switch (currentType)
		{
		case DialogTypes.Introduction:
			Manager<AchievementsManager>.Instance.HandleIntroduceAchievement();
			break;
		case DialogTypes.ChitChat:
			Manager<AchievementsManager>.Instance.HandleChitChatRead(false);
			break;
		case DialogTypes.Donate:
			// While a donation is in progress, the game is saved and the donate popup opens, and
			// the interaction does not end yet.
			if (CanDonate && Manager<MenuManager>.Instance.Get<DonatePopup>("DonatePopup").DonateState != DonatePopup.DonateStates.Cancelled)
			{
				HandleData.SaveGame();
				Manager<MenuManager>.Instance.Set<Popup>("DonatePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
				return;
			}
			break;
		case DialogTypes.Conversate:
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Conversate, Objective.UpdateTypes.Progress, npc);
			break;
		case DialogTypes.Delivery:
			if (deliverObject)
			{
				Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Deliver, Objective.UpdateTypes.Progress, npc);
			}
			break;
		case DialogTypes.Quest:
			switch (questState)
			{
			case Quest.QuestStates.Start:
				Manager<QuestManager>.Instance.StartQuest(false, false);
				break;
			case Quest.QuestStates.Advance:
				Manager<QuestManager>.Instance.AdvanceQuest();
				break;
			case Quest.QuestStates.Inactive:
				Manager<QuestManager>.Instance.CancelQuest();
				break;
			case Quest.QuestStates.Active:
				// With no explicit state, the outcome follows which part of the quest dialog was
				// loaded.
				switch (currentDataType)
				{
				case DialogData.DialogDataTypes.Dialog:
					Manager<QuestManager>.Instance.StartQuest(false, false);
					break;
				case DialogData.DialogDataTypes.Complete:
					Manager<QuestManager>.Instance.AdvanceQuest();
					break;
				case DialogData.DialogDataTypes.Failed:
					Manager<QuestManager>.Instance.CancelQuest();
					break;
				}
				break;
			}
			break;
		case DialogTypes.AskForReview:
			// Stores the session number so the review prompt timing can be measured from it.
			Manager<DataManager>.Instance.LastReviewIndex = HandleData.NumberOfSessions;
			break;
		}
		
		// Every completed dialog saves, which also writes the chit-chat counters.
		HandleData.SaveGame();
		Clear(true);
		npc.StopInteraction(Manager<GameManager>.Instance.Player.gameObject);
	}

	/// <summary>
	/// Resets this <see cref="Dialog"/> to its original state.
	/// </summary>
	public void Reset()
	{
		currentLine = firstLine;
	}
	
	/// <summary>
	/// Clear this instance and after that its original state.
	/// </summary>
	public void Clear(bool clearOptions = true)
	{
		firstLine = null;
		deliverObject = true;
		questState = Quest.QuestStates.Active;
		currentType = DialogTypes.ChitChat;
		
		if (clearOptions)
		{
			dialogOptions.Clear();
		}
		
		Reset();
	}
	
	/// <summary>
	/// Emotes the line.
	/// </summary>
	/// <param name="dialogLine">Dialog line.</param>
	public void EmoteLine(DialogLine dialogLine)
	{
		Manager<GameManager>.Instance.Player.AnimationComponent.Current = "idle";
		Manager<GameManager>.Instance.Player.UpdateEmotionParticle();
		
		if (!string.IsNullOrEmpty(dialogLine.PlayerEmotion))
		{
			Manager<GameManager>.Instance.StartCoroutine(DelayedEmotion(true, dialogLine));
		}
		
		npc.AnimationComponent.Current = "talk";
		npc.UpdateFaceAnimation("talk");
		npc.UpdateEmotionParticle();

		if (!string.IsNullOrEmpty(dialogLine.NPCEmotion))
		{
			Manager<GameManager>.Instance.StartCoroutine(DelayedEmotion(false, dialogLine));
		}
	}
	
	/// <summary>
	/// Delayeds the emotion of the specified player's dialog line.
	/// </summary>
	/// <returns>The emotion.</returns>
	/// <param name="player">If set to <c>true</c> player.</param>
	/// <param name="dialogLine">Dialog line.</param>
	private IEnumerator DelayedEmotion(bool player, DialogLine dialogLine)
	{
		// Waits briefly so the idle and talk animations set in EmoteLine apply first.
		yield return new WaitForSeconds(Constants.DIALOG_EMOTION_DELAY);
		
		// Skips the emotion if the player has moved to another line or closed the dialog menu
		// during the wait.
		if (currentLine != dialogLine || !Manager<MenuManager>.Instance.Get<Menu>("DialogMenu").Enabled)
		{
			yield break;
		}
		
		if (player)
		{
			Manager<GameManager>.Instance.Player.StartEmotionAnimation(dialogLine.PlayerEmotion);
		}
		else
		{
			npc.StartEmotionAnimation(dialogLine.NPCEmotion);
		}
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	protected override void SetData()
	{
		introduced = HandleData.StringToBool(false, saveData.Get("Introduced"));

		// The saved daily chit-chat count only applies on the same day; otherwise it stays at its
		// current value.
		if (TimeData.IsToday(HandleData.LastLoadDate))
		{
			chitChatCount = HandleData.StringToInt(0, saveData.Get("ChitChatCount"));
		}

		SetList(saveData.GetArrayList("LastUniqueChitChats"));
	}
	
	/// <summary>
	/// Sets the list.
	/// </summary>
	/// <param name="lastUniqueChitChatData">Last unique chit chat data.</param>
	private void SetList(ArrayList lastUniqueChitChatData)
	{
		this.lastUniqueChitChatData = lastUniqueChitChatData;
		
		foreach (object chitChat in this.lastUniqueChitChatData)
		{
			// Appends without clearing, so loading twice would duplicate IDs in the window.
			lastUniqueChitChats.Add(chitChat.ToString());
		}
	}
	
	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>The data.</returns>
	public override Hashtable GetData()
	{
		// False and zero values are not written, so on load they fall back to false and 0.
		saveData.SetIf("Introduced", introduced, introduced);
		saveData.SetIf("ChitChatCount", chitChatCount, chitChatCount > 0);
		saveData.SetIf("LastUniqueChitChats", GetList(), lastUniqueChitChats.IsFilled());
		return base.GetData();
	}
	
	/// <summary>
	/// Gets the list.
	/// </summary>
	/// <returns>The list.</returns>
	private ArrayList GetList()
	{
		lastUniqueChitChatData.Clear();
		
		for (int i = 0; i < lastUniqueChitChats.Count; i++)
		{
			// The list was just cleared, so Set at index i depends on the extension growing the
			// list.
			lastUniqueChitChatData.Set(i, lastUniqueChitChats[i]);
		}
		
		return lastUniqueChitChatData;
	}
}
