/*
 * Runs an NPC conversation. Enable refreshes the dialog's options and either starts the only
 * option or lists them on the answer buttons. SetDialog turns a chosen option into a line
 * sequence, opens a popup, or ends the dialog. UpdateDialog then walks the lines: question lines
 * go onto up to four answer buttons, and other lines are typed out by the DialogTicker. NextDialog
 * and SelectAnswer handle input and do nothing while the camera is transitioning. A stack keeps
 * lines to resume after a question's branch, and Clear empties it together with the dialog.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogMenu : Menu
{
    private Dialog dialog;
	/// <summary>
	/// Filled in InitializeBase in the order bottom-left, bottom-right, top-left, top-right. Button
	/// i shows option i or answer i.
	/// </summary>
	private List<AnswerButton> answerButtons = new List<AnswerButton>();
	/// <summary>
	/// Lines to resume once a chosen answer's branch runs out. UpdateDialog pushes a question's
	/// NextLine and pops it when the current line becomes null.
	/// </summary>
	private Stack<DialogLine> stackedLines = new Stack<DialogLine>();
	private UILabel titleLabel;
	private UILabel dialogLabel;
    private LocalizedObject dialogLocalizedObject;
	private DialogTicker dialogTicker;

    public Dialog Dialog
    {
        get { return dialog; }
        // Uses titleLabel and the dialog's NPC, so InitializeBase must have run and the value must
        // not be null.
        set
        {
            dialog = value;
            titleLabel.text = dialog.NPC.LocalizedDisplayName;
        }
    }

    public bool NewQuestDialogActive
    {
        // True only while enabled, inside a started quest dialog, and while the last requested
        // quest is still Inactive.
        get { return Enabled && dialog != null && dialog.FirstLine != null && dialog.DialogType == Dialog.DialogTypes.Quest && Manager<QuestManager>.Instance.LastRequestedQuest != null && Manager<QuestManager>.Instance.LastRequestedQuest.QuestState == Quest.QuestStates.Inactive; }
    }

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("Bottom", CachedTransform.FindChild("Anchor_Bottom"));
        cachedTransforms.Add("NextButton", CachedTransform.FindChild("Anchor_Bottom/NextButton"));
		AddAnswerButton(CachedTransform.FindChild("Anchor_Bottom/AnswerBottomLeftButton"));
		AddAnswerButton(CachedTransform.FindChild("Anchor_Bottom/AnswerBottomRightButton"));
		AddAnswerButton(CachedTransform.FindChild("Anchor_Bottom/AnswerTopLeftButton"));
		AddAnswerButton(CachedTransform.FindChild("Anchor_Bottom/AnswerTopRightButton"));

		titleLabel = CachedTransform.FindChild("Anchor_Bottom/DialogPanel/TitleBar/Title/Title").GetComponent<UILabel>();
		dialogLabel = CachedTransform.FindChild("Anchor_Bottom/DialogPanel/Dialog").GetComponent<UILabel>();
        dialogLocalizedObject = CachedTransform.FindChild("Anchor_Bottom/DialogPanel/Dialog").GetComponent<LocalizedObject>();
		// Replaces the field-initialized stack with a fresh empty one.
		stackedLines = new Stack<DialogLine>();

		// The ticker is added at runtime and bound to dialogLabel. UpdateDialog starts it, and
		// NextDialog reads its Complete flag.
		dialogTicker = gameObject.AddComponent<DialogTicker>();
		dialogTicker.Initialize(dialogLabel);
	}

	private void AddAnswerButton(Transform buttonTransform)
	{
		answerButtons.Add(buttonTransform.GetComponent<AnswerButton>());
		answerButtons.Last().InitializeBase();
	}

	protected override void Initialize()
	{
		base.Initialize();
	}

	public override void Enable()
	{
        // Options are refreshed before base.Enable and before the count check, so the branch below
        // sees the current options.
        dialog.UpdateDialogOptions();
		base.Enable();

		// Exactly one option skips the menu; for example, a single Quest option goes straight to
		// SetDialog(Quest). Zero or several options show the option buttons.
		if (dialog.DialogOptions.Count == 1)
		{
			SetDialog(dialog.DialogOptions[0]);
		}
		else
		{
			ShowDialogOptions();
		}
	}

	public override void Disable()
	{
		base.Disable();

		// Clear dereferences dialog, so it is skipped when no dialog was ever assigned.
		if (dialog != null)
		{
			Clear();
		}
	}

	public override void Clear()
	{
		// Passes true here, while ShowDialogOptions passes false when only resetting to the option
		// list.
		dialog.Clear(true);
		stackedLines.Clear();

		base.Clear();
	}

	public void ShowDialogOptions()
	{
		dialog.Clear(false);

		// Option i goes to button i, and buttons without an option are disabled. With two options,
		// buttons 0 and 1 are enabled and 2 and 3 are disabled. Options past the fourth get no
		// button.
		for (int i = 0; i < answerButtons.Count; i++)
		{
			if (dialog.DialogOptions.Count > i)
			{
                answerButtons[i].Enable();
                // A Conversate option is labelled with the display name of the quest giver behind
                // this NPC's conversate objective. Other options pass an empty string and true.
                if (dialog.DialogOptions[i] == Dialog.DialogTypes.Conversate)
				    answerButtons[i].UpdateAnswer(i, dialog.DialogOptions[i], Manager<GameManager>.Instance.GetNPC(Manager<QuestManager>.Instance.GetObjective(Objective.ObjectiveTypes.Conversate, dialog.NPC).QuestGiver).LocalizedDisplayName, false);
                else
                    answerButtons[i].UpdateAnswer(i, dialog.DialogOptions[i], string.Empty, true);
			}
			else
			{
				answerButtons[i].Disable();
			}
		}

        dialogLocalizedObject.UpdateLabel();
        // Choosing an option is done only through the answer buttons. UpdateDialog turns the next
        // button back on.
        cachedTransforms["NextButton"].gameObject.SetActive(false);
	}

	public void NextDialog()
	{
		// Acts only once a line sequence has started (FirstLine set) and the camera is still.
		if (dialog.FirstLine != null && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
		{
			// A press while text is still typing only finishes it with StopTicker. The next press
			// advances to the following line.
			if (dialogTicker.Complete)
            {
				UpdateDialog(dialog.CurrentLine.NextLine);
            }
			else
            {
				dialogTicker.StopTicker();
			}
		}
	}

	public void SelectAnswer(int answerIndex)
	{
		if (!Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
		{
            // The tutorial check runs before branching, with the button's dialog type and the NPC
            // type, even if the press leads nowhere.
            Manager<TutorialManager>.Instance.CheckConditions(new object[] { TutorialStep.Condition.AnswerButton, answerButtons[answerIndex].DialogType, dialog.NPC.npcType });

        	// With lines running, the index picks an answer of the current line, so both casts
        	// require it to be a DialogQuestionLine.
        	if (dialog.FirstLine != null)
			{
                // A false result from HandleAnswerType stops here without moving to the answer's
                // next line.
                if (HandleAnswerType((DialogAnswerLine)((DialogQuestionLine)dialog.CurrentLine).Answers[answerIndex]))
                {
                    UpdateDialog(((DialogQuestionLine)dialog.CurrentLine).Answers[answerIndex].NextLine);
                }
			}
			else if (dialog.DialogOptions.IsFilled())
			{
                // With no lines running, the press picks an option from the option menu instead.
                SetDialog(answerButtons[answerIndex].DialogType);	
			}
		}
	}

	public void SetDialog(Dialog.DialogTypes dialogType)
	{
        // Cleared first, so only Delivery and Conversate leave a quest tree on the NPC.
        dialog.NPC.DialogQuestTree = null;

        if (dialogType == Dialog.DialogTypes.Quest)
        {
            // Quest uses the dialog's quest for the dialog id, state and progress.
            dialog.SetDialog(dialogType, dialog.Quest.DialogID, dialog.Quest.DialogState, dialog.Quest.Progress);
        }
        else if (dialogType == Dialog.DialogTypes.Delivery)
        {
            // Delivery and Conversate look up this NPC's objective of that kind and use its active
            // quest's dialog id.
            dialog.NPC.DialogQuestTree = Manager<QuestManager>.Instance.GetObjective(Objective.ObjectiveTypes.Deliver, dialog.NPC);
            dialog.SetDialog(dialogType, dialog.NPC.DialogQuestTree.ActiveQuest.DialogID, DialogData.DialogDataTypes.Dialog);
            
            Manager<QuestManager>.Instance.LastRequestedQuest = null;
        }
        else if (dialogType == Dialog.DialogTypes.Conversate)
        {
            dialog.NPC.DialogQuestTree = Manager<QuestManager>.Instance.GetObjective(Objective.ObjectiveTypes.Conversate, dialog.NPC);
            dialog.SetDialog(dialogType, dialog.NPC.DialogQuestTree.ActiveQuest.DialogID, DialogData.DialogDataTypes.Dialog);
            
            Manager<QuestManager>.Instance.LastRequestedQuest = null;
        }
        else
        {
            // NeverMind ends the dialog without showing a line.
            if (dialogType == Dialog.DialogTypes.NeverMind)
            {
                Manager<QuestManager>.Instance.LastRequestedQuest = null;
                dialog.HandleComplete();
                return;
            }

            // Every remaining type also clears the last requested quest.
            Manager<QuestManager>.Instance.LastRequestedQuest = null;

            switch (dialogType)
            {
                // Bank, Donate and Sell open a popup and return without calling UpdateDialog. Sell
                // hands the NPC to its popup before opening it.
                case Dialog.DialogTypes.Bank:
                    Manager<MenuManager>.Instance.Set<Popup>("BankPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                    return;
                case Dialog.DialogTypes.Donate:
                    Manager<MenuManager>.Instance.Set<Popup>("DonatePopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                    return;
                case Dialog.DialogTypes.Sell:
                    ((SellItemPopup)Manager<MenuManager>.Instance.Get<Popup>("SellItemPopup")).NPC = dialog.NPC;
                    Manager<MenuManager>.Instance.Set<Popup>("SellItemPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                    return;
                default:
                    // Any other type sets the dialog by type alone and falls through to
                    // UpdateDialog.
                    dialog.SetDialog(dialogType);
                    break;
            }
        }

        UpdateDialog(dialog.CurrentLine);
	}

    public bool HandleAnswerType(DialogAnswerLine answer)
    {
        // The return value tells SelectAnswer whether to follow the answer's NextLine. Only
        // ContinueReview returns false, because it completes the dialog itself.
        switch (answer.AnswerType)
        {
            case DialogAnswerLine.AnswerTypes.Deliver:
                dialog.DeliverObject = true;
                return true;
            case DialogAnswerLine.AnswerTypes.CancelDelivery:
                dialog.DeliverObject = false;
                return true;
            case DialogAnswerLine.AnswerTypes.StartQuest:
                dialog.QuestState = Quest.QuestStates.Start;
                return true;
            case DialogAnswerLine.AnswerTypes.AdvanceQuest:
                dialog.QuestState = Quest.QuestStates.Advance;
                return true;
            case DialogAnswerLine.AnswerTypes.ContinueQuest:
                dialog.QuestState = Quest.QuestStates.Continue;
                return true;
            case DialogAnswerLine.AnswerTypes.DeclineQuest:
            case DialogAnswerLine.AnswerTypes.CancelQuest:
                dialog.QuestState = Quest.QuestStates.Inactive;
                return true;
            case DialogAnswerLine.AnswerTypes.Male:
            case DialogAnswerLine.AnswerTypes.Female:
                // The answer type's name ("Male" or "Female") is parsed into PlayerData.Genders,
                // stored, and then reported to analytics as a new user with the matching gender.
                Manager<DataManager>.Instance.PlayerData.Gender = HandleData.StringToEnum<PlayerData.Genders>(PlayerData.Genders.Male, answer.AnswerType.ToString());
                Manager<AnalyticsManager>.Instance.SubmitNewUser(Manager<DataManager>.Instance.PlayerData.Gender == PlayerData.Genders.Male ? GameAnalyticsSDK.GA_Setup.GAGender.male : GameAnalyticsSDK.GA_Setup.GAGender.female);
                return true;
            case DialogAnswerLine.AnswerTypes.ContinueReview:
                // Opens a review page whose address is built from the platform and store version,
                // marks the game as rated, and ends the dialog.
                Manager<MenuManager>.Instance.OpenWebPage("http://reviews.example/" + BuildProfile.Instance.Platform.ToString() + BuildProfile.Instance.StoreVersion.ToString() + "Review", false);

                Manager<DataManager>.Instance.HasBeenRated = true;
                dialog.HandleComplete();

                return false;
            default:
                return true;
        }
    }

    public void UpdateDialog(DialogLine nextLine = null)
    {
        // A null nextLine means the current branch has ended.
        dialog.CurrentLine = nextLine;

        if (!cachedTransforms["NextButton"].gameObject.activeSelf)
        {
            cachedTransforms["NextButton"].gameObject.SetActive(true);
        }

        // When the branch has ended, an empty stack completes the dialog; otherwise the
        // conversation resumes at the popped line. For example, a question Q with NextLine L
        // pushes L, and when the chosen answer's chain reaches null, L is popped and shown.
        if (dialog.CurrentLine == null)
        {
            if (stackedLines.Count == 0)
            {
                dialog.HandleComplete();
                return;
            }
            else
            {
                dialog.CurrentLine = stackedLines.Pop();
            }
        }

        if (dialog.IsQuestion)
        {
            // Pushed before the answers are shown, so the conversation continues at the question's
            // own next line after the chosen branch.
            if (dialog.CurrentLine.NextLine != null)
            {
                stackedLines.Push(dialog.CurrentLine.NextLine);
            }

            DialogQuestionLine questionLine = dialog.CurrentLine as DialogQuestionLine;
            for (int i = 0; i < answerButtons.Count; i++)
            {
                // Buttons beyond the question's answer count receive null.
                answerButtons[i].UpdateAnswer(i, questionLine.Answers.Length > i ? questionLine.Answers[i] as DialogAnswerLine : null);
            }

            // A question can only be left through an answer button.
            cachedTransforms["NextButton"].gameObject.SetActive(false);
        }
        else
        {
            answerButtons.ForEach(delegate(AnswerButton a) { a.Disable(); });
        }

        if (dialog.CurrentLine != null)
        {
            dialog.EmoteLine(dialog.CurrentLine);
            // Emotes the line, then types its clean text word-wrapped to fit dialogLabel.
            dialogTicker.StartTicker(dialog.CurrentLine.CleanText.WordWrap(dialogLabel));
        }
    }

	public override void UpdateVisibility(bool isHidden)
	{
		// Only the bottom anchor is hidden.
		cachedTransforms["Bottom"].gameObject.SetActive(!isHidden);
	}
}
