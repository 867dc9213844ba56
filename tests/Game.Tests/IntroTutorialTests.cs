using UnityEngine;
using Xunit;

/// <summary>
/// Job 45: a new game with the tutorial on sets up the intro with the PigFemale guide.
/// </summary>
public class IntroTutorialTests : GameTest
{
	public override void Dispose()
	{
		UiTestScene.RemoveFiles();
		TestWorld.Clear();
		base.Dispose();
	}

	[Fact]
	public void NewGame_StartsTheGuidesQuestOnTheSearampWithTutorialGloves()
	{
		// The intro's terrain prefab is not in the source: a plain object stands for it.
		UiTestScene.WriteResource("Prefabs/Terrain/TutorialSearamp.prefab.json", "{\"name\": \"TutorialSearamp\"}");
		// A quest is offered only with its dialog file (Data/Dialogs is not in the source).
		UiTestScene.WriteResource("Data/Dialogs/PigFemale/PigFemale_Quest_PigFemaleIntro.txt", "{\"Id\": \"PigFemaleIntro\", \"DialogType\": " + (int)Dialog.DialogTypes.Quest + ", \"DialogParts\": 1, \"BaseDialog\": [{\"Id\": \"WELCOME\", \"Type\": 0, \"Line\": \"WELCOME\"}]}");
		TestWorld world = TestWorld.Build();
		if (CameraSettings.CameraOptions.Count == 0)
		{
			CameraSettings.Initialize();
		}
		TestWorld.AddObject("GLOVE_SEAWEED_LEFT", HudScene.Prefab("GloveLeft"));
		TestWorld.AddObject("GLOVE_SEAWEED_RIGHT", HudScene.Prefab("GloveRight"));
		Transform leftHand = StartScene.Child(world.Player.gameObject, "LEFT_HAND").transform;
		TestWorld.Set(world.Player, "leftHandChild", leftHand);
		// The start scene's quest buttons lack their new, updated and complete badges.
		foreach (QuestButton button in TestWorld.Get<System.Collections.Generic.List<QuestButton>>(Manager<MenuManager>.Instance.InGameMenu, "questButtons"))
		{
			System.Collections.Generic.Dictionary<string, Transform> parts = TestWorld.Get<System.Collections.Generic.Dictionary<string, Transform>>(button, "cachedTransforms");
			foreach (string badge in new[] { "New", "Updated", "Complete" })
			{
				parts[badge] = StartScene.Child(button.gameObject, badge).transform;
			}
		}
		QuestScene.AddNPC(NPC.NPCType.PigFemale);
		// The guide's serialized quest tree: one scripted quest, no dynamic ones.
		QuestTree tree = new QuestTree(NPC.NPCType.PigFemale);
		tree.DynamicQuestsEnabled = false;
		Quest intro = tree.AddQuest(0);
		intro.DialogID = "PigFemaleIntro";
		intro.Tutorial = true;
		intro.AddDynamicReward = false;
		intro.AddObjective(0, "Collect").ID = "SHELL";
		Manager<QuestManager>.Instance.QuestTrees.Add(tree);
		Assert.True(world.Game.StartTutorial);

		Manager<TutorialManager>.Instance.NewGame();

		Assert.True(Manager<TutorialManager>.Instance.IntroTutorial);
		Assert.True(Manager<TutorialManager>.Instance.TutorialChainActive);
		Assert.Same(intro, tree.ActiveQuest);
		Assert.Contains(tree, Manager<QuestManager>.Instance.ActiveQuestTrees);
		Assert.NotNull(GameObject.Find("TutorialSearamp(Clone)"));
		Assert.Equal(new Vector3(77f, -0.3f, 36f), world.Player.CachedTransform.position);
		Assert.Same(world.World, world.Player.World3D);
		Assert.Equal(1, leftHand.childCount);
	}

	[Fact]
	public void NewGame_WithASaveSlotLeavesTheGameWithoutIntro()
	{
		TestWorld world = TestWorld.Build();
		HandleData.SetString(HandleData.ActiveSaveId, "{}");
		Assert.False(world.Game.StartTutorial);

		Manager<TutorialManager>.Instance.NewGame();

		Assert.False(Manager<TutorialManager>.Instance.IntroTutorial);
		Assert.Null(GameObject.Find("TutorialSearamp(Clone)"));
	}
}
