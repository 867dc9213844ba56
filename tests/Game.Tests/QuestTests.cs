using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The museum's squirrel offers her quest once she has introduced herself; it is
/// declined, offered again, taken and completed in her dialog, and the shell it rewards is donated
/// to her museum. The objective and time-event classes the code creates by name.
/// </summary>
public class QuestTests : GameTest
{
	/// <summary>
	/// Walks the player to the NPC, wherever she wanders, with the keys as a player steers: up and
	/// right move along the camera's forward and right on the ground. One key is held at a time,
	/// the one nearest the way, since each held key turns the player towards its own direction.
	/// </summary>
	private static void WalkTo(NPC npc)
	{
		Transform player = Manager<GameManager>.Instance.Player.CachedTransform;
		Transform camera = Manager<GameManager>.Instance.CameraSystem.GameCameraTransform;
		RunUntil(() =>
		{
			Vector3 way = npc.CachedTransform.position - player.position;
			way.y = 0f;
			float forward = Vector3.Dot(way, new Vector3(camera.forward.x, 0f, camera.forward.z).normalized) / way.magnitude;
			float right = Vector3.Dot(way, new Vector3(camera.right.x, 0f, camera.right.z).normalized) / way.magnitude;
			bool near = way.magnitude < 1.5f;
			bool ahead = Mathf.Abs(forward) > Mathf.Abs(right);
			Input.SetKey(KeyCode.W, !near && ahead && forward > 0f);
			Input.SetKey(KeyCode.S, !near && ahead && forward < 0f);
			Input.SetKey(KeyCode.D, !near && !ahead && right > 0f);
			Input.SetKey(KeyCode.A, !near && !ahead && right < 0f);
			return near;
		});
	}

	[Fact]
	public void SquirrelsQuestIsTakenAndRewardedWithAShellSheTakesForTheMuseum()
	{
		StartOwned();
		Play();
		PlayIntro();
		GameManager game = Manager<GameManager>.Instance;
		MenuManager menus = Manager<MenuManager>.Instance;
		NPC squirrel = game.NPCs[NPC.NPCType.Squirrel];
		QuestTree tree = Manager<QuestManager>.Instance.GetTree(squirrel);
		WalkTo(squirrel);
		Talk(squirrel);

		RunUntil(() => Manager<QuestManager>.Instance.ActiveQuestTrees.Contains(tree), 1200);
		Talk(squirrel, 1);
		Assert.DoesNotContain(tree, Manager<QuestManager>.Instance.ActiveQuestTrees);
		Assert.Null(tree.ActiveQuest);
		RunUntil(() => Manager<QuestManager>.Instance.ActiveQuestTrees.Contains(tree), 1200);
		menus.InGameMenu.QuestButtons.Single(b => b.QuestTree == tree).SelectQuest();
		QuestPopup popup = (QuestPopup)menus.Popups.Current;
		Assert.True(popup.transform.Find("Anchor_Top/PopupPanel/Content/New").gameObject.activeSelf);
		popup.Continue();
		Talk(squirrel);
		Quest quest = tree.ActiveQuest;
		Assert.Equal(Quest.QuestStates.Start, quest.QuestState);
		WalkTo(game.NPCs[NPC.NPCType.PigFemale]);
		Talk(game.NPCs[NPC.NPCType.PigFemale]);
		Assert.True(quest.ObjectiveComplete);
		int gems = Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount;
		WalkTo(squirrel);
		Talk(squirrel);
		RunThrough(() => menus.Popups.Current == null);

		Assert.True(quest.Complete);
		Assert.DoesNotContain(tree, Manager<QuestManager>.Instance.ActiveQuestTrees);
		Assert.Equal(1, Manager<QuestManager>.Instance.QuestsCompleted);
		Assert.Equal(gems + 3, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Item shell = game.ItemSystem.Inventory.Objects.Single(i => i.ID == "SHELL");

		game.Player.InteractWithEntity(squirrel);
		RunUntil(() => menus.Popups.Current is DonatePopup);
		((DonatePopup)menus.Popups.Current).Donate();
		RunThrough(() => !DialogMenu.Enabled);

		Assert.True(game.MuseumSystem.IsItemDonated(shell));
		Assert.DoesNotContain(shell, game.ItemSystem.Inventory.Objects);
		Assert.Contains("\"MuseumSystem\":[[],[],[\"SHELL\"]]", PlayerPrefs.GetString(HandleData.ActiveSaveId));
	}

	/// <summary>
	/// Quest.AddObjective and DynamicObjective create "Objective" + type by name.
	/// </summary>
	[Fact]
	public void EveryObjectiveTypeResolvesToItsObjectiveClass()
	{
		Quest anyQuest = new Quest();
		foreach (Objective.ObjectiveTypes type in Enum.GetValues(typeof(Objective.ObjectiveTypes)))
		{
			Objective objective = anyQuest.AddObjective(0, type.ToString());
			Assert.Equal("Objective" + type, objective.GetType().Name);
			Assert.Equal(type, objective.ObjectiveType);
		}
	}

	/// <summary>
	/// EventManager.AddEvent creates "TimeEvent" + type by name with a (date, duration) constructor.
	/// </summary>
	[Fact]
	public void EveryTimeEventTypeResolvesToItsTimeEventClass()
	{
		foreach (TimeEvent.TimeEventTypes type in Enum.GetValues(typeof(TimeEvent.TimeEventTypes)))
		{
			Type eventType = typeof(TimeEvent).Assembly.GetType("TimeEvent" + type);
			Assert.NotNull(eventType);
			TimeEvent timeEvent = Activator.CreateInstance(eventType, new object[] { TimeData.DateAndTime, 60 }) as TimeEvent;
			Assert.NotNull(timeEvent);
			Assert.Equal(60, timeEvent.Duration);
		}
	}
}
