using UnityEngine;
using Xunit;

/// <summary>
/// Job 44: NPC dialogs, as far as they run without the game's dialog files (Data/Dialogs is not in
/// the source): the answers of DialogMenu, which decide what Dialog.HandleComplete does.
/// </summary>
public class DialogTests : GameTest
{
	private NPC npc;
	private DialogMenu dialogMenu;

	private void BuildDialog()
	{
		QuestScene.Build();
		npc = QuestScene.AddNPC(NPC.NPCType.Goat);
		dialogMenu = Manager<MenuManager>.Instance.Get<Menu>("DialogMenu") as DialogMenu;
		dialogMenu.Dialog = npc.Dialog;
	}

	private bool Answer(DialogAnswerLine.AnswerTypes answerType)
	{
		DialogAnswerLine answer = new DialogAnswerLine("ANSWER", new DialogLine("NEXT"));
		answer.AnswerType = answerType;
		return dialogMenu.HandleAnswerType(answer);
	}

	[Fact]
	public void QuestAnswersSetTheQuestStateHandleCompleteActsOn()
	{
		BuildDialog();

		Assert.True(Answer(DialogAnswerLine.AnswerTypes.StartQuest));
		Assert.Equal(Quest.QuestStates.Start, npc.Dialog.QuestState);
		Assert.True(Answer(DialogAnswerLine.AnswerTypes.AdvanceQuest));
		Assert.Equal(Quest.QuestStates.Advance, npc.Dialog.QuestState);
		Assert.True(Answer(DialogAnswerLine.AnswerTypes.DeclineQuest));
		Assert.Equal(Quest.QuestStates.Inactive, npc.Dialog.QuestState);
		Assert.True(Answer(DialogAnswerLine.AnswerTypes.CancelDelivery));
		Assert.False(npc.Dialog.DeliverObject);
	}
}
