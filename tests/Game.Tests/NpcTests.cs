using UnityEngine;
using Xunit;

/// <summary>
/// Job 44: an NPC conversation from the interaction to its end, with the plainest dialog file the
/// game's dialog editor writes (Data/Dialogs is not in the source).
/// </summary>
public class NpcTests : GameTest
{
	public override void Dispose()
	{
		UiTestScene.RemoveFiles();
		TestWorld.Clear();
		base.Dispose();
	}

	private static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	/// <summary>
	/// A dialog editor line as DialogEditorLine.GetData writes it.
	/// </summary>
	private static string Line(DialogEditorLine.Types type, string text, DialogAnswerLine.AnswerTypes answer = DialogAnswerLine.AnswerTypes.Default)
	{
		return "{\"Id\": \"" + text + "\", \"Type\": " + (int)type + ", \"Line\": \"" + text + "\", \"AnswerType\": " + (int)answer + "}";
	}

	/// <summary>
	/// The guide's introduction: a greeting, the gender question with its two answers and a
	/// goodbye, as the dialog editor saves it under Data/Dialogs/&lt;NPC&gt;.
	/// </summary>
	private static void IntroductionFile()
	{
		string lines = string.Join(", ", new[]
		{
			Line(DialogEditorLine.Types.Line, "HELLO"),
			Line(DialogEditorLine.Types.Question, "BOY_OR_GIRL"),
			Line(DialogEditorLine.Types.Answer, "BOY", DialogAnswerLine.AnswerTypes.Male),
			Line(DialogEditorLine.Types.AnswerLine, "HI_BOY"),
			Line(DialogEditorLine.Types.Answer, "GIRL", DialogAnswerLine.AnswerTypes.Female),
			Line(DialogEditorLine.Types.AnswerLine, "HI_GIRL"),
			Line(DialogEditorLine.Types.Line, "BYE")
		});
		UiTestScene.WriteResource("Data/Dialogs/PigFemale/PigFemale_Introduction_Gender.txt", "{\"Id\": \"Gender\", \"DialogType\": " + (int)Dialog.DialogTypes.Introduction + ", \"NPCType\": " + (int)NPC.NPCType.PigFemale + ", \"DialogParts\": 1, \"BaseDialog\": [" + lines + "]}");
	}

	/// <summary>
	/// The dialog menu (not in the start scene) as QuestScene lays it out, registered with the menus.
	/// </summary>
	private static DialogMenu AddDialogMenu()
	{
		GameObject menu = StartScene.Child(GameObject.Find("UI"), "Menus/DialogMenu");
		menu.SetActive(false);
		StartScene.Child(menu, "Anchor_Bottom/NextButton");
		foreach (string answer in new[] { "AnswerBottomLeftButton", "AnswerBottomRightButton", "AnswerTopLeftButton", "AnswerTopRightButton" })
		{
			GameObject text = StartScene.Child(StartScene.Add<AnswerButton>(menu, "Anchor_Bottom/" + answer).gameObject, "AnswerText");
			text.AddComponent<UILabel>();
			text.AddComponent<LocalizedObject>();
		}
		StartScene.Add<UILabel>(menu, "Anchor_Bottom/DialogPanel/TitleBar/Title/Title");
		StartScene.Add<UILabel>(menu, "Anchor_Bottom/DialogPanel/Dialog").gameObject.AddComponent<LocalizedObject>();
		DialogMenu dialogMenu = menu.AddComponent<DialogMenu>();
		Menus.Menus.Add("UI/Menus", UIObject.ObjectTypes.Menu);
		return dialogMenu;
	}

	/// <summary>
	/// A character's animations and, for an NPC, the faces under its head bone, as the character
	/// prefabs carry them.
	/// </summary>
	private static void Rig(GameObject character, bool faces)
	{
		Animation animation = character.GetComponent<Animation>() ?? character.AddComponent<Animation>();
		foreach (string clip in new[] { "idle", "walk", "stepback", "talk", "happywave", "happy" })
		{
			if (animation[clip] == null)
			{
				animation.AddClip(new AnimationClip { length = 0.5f }, clip);
			}
		}
		if (faces)
		{
			foreach (NPC.FacialAnimations face in System.Enum.GetValues(typeof(NPC.FacialAnimations)))
			{
				StartScene.Child(character, "PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/head_" + face.ToString().ToLower());
			}
		}
	}

	/// <summary>
	/// The guide standing a step from the player in the exterior world, registered as the scene's
	/// NPC, with the camera following the player and the HUD shown.
	/// </summary>
	private static NPC Guide(TestWorld world)
	{
		if (CameraSettings.CameraOptions.Count == 0)
		{
			CameraSettings.Initialize();
		}
		CameraSettings.SetCamera(CameraOption.Modes.Medium);
		world.Game.CameraSystem.GameCameraFollow.FollowTarget = world.Player.gameObject;
		Rig(world.Player.gameObject, false);
		OutfitRig.Dress(world.Player);

		GameObject guide = new GameObject("PigFemale");
		guide.SetActive(false);
		guide.AddComponent<CharacterController>();
		Rig(guide, true);
		NPC npc = guide.AddComponent<NPC>();
		npc.npcType = NPC.NPCType.PigFemale;
		npc.HomeWorldType = World3D.Worlds.World;
		// The HUD's quest buttons show each NPC's head.
		StartScene.Set(npc, "questHeadPrefab", HudScene.Prefab("PigFemaleHead"));
		guide.transform.position = world.Player.CachedTransform.position + new Vector3(1.2f, 0f, 0f);
		guide.SetActive(true);
		npc.World3D = world.World;
		world.Game.NPCs[NPC.NPCType.PigFemale] = npc;
		Menus.Set<Menu>("InGameMenu", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable);
		return npc;
	}

	[Fact]
	public void Talking_IntroductionAsksTheGenderAndEndsBackInTheGame()
	{
		IntroductionFile();
		TestWorld world = TestWorld.Build();
		DialogMenu dialogMenu = AddDialogMenu();
		NPC guide = Guide(world);
		UILabel text = dialogMenu.transform.Find("Anchor_Bottom/DialogPanel/Dialog").GetComponent<UILabel>();

		guide.Interact(world.Player.gameObject);
		Assert.True(world.Player.IsTalking);
		RunUntil(() => Menus.Menus.Current == dialogMenu, 300);
		Assert.Same(guide.Dialog, dialogMenu.Dialog);
		Assert.Equal("HELLO", dialogMenu.Dialog.CurrentLine.CleanText);
		RunUntil(() => !world.Game.CameraSystem.IsTransitioning, 600);

		// The first press shows the whole line, the next moves on.
		dialogMenu.NextDialog();
		dialogMenu.NextDialog();
		Assert.True(dialogMenu.Dialog.IsQuestion);
		Assert.Equal("BOY_OR_GIRL", text.text);

		dialogMenu.SelectAnswer(1);
		Assert.Equal(PlayerData.Genders.Female, Manager<DataManager>.Instance.PlayerData.Gender);
		Assert.True(Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[PlayerData.Genders.Female].Head.activeSelf);
		Assert.False(Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[PlayerData.Genders.Male].Head.activeSelf);
		Assert.Equal("HI_GIRL", dialogMenu.Dialog.CurrentLine.CleanText);

		dialogMenu.NextDialog();
		dialogMenu.NextDialog();
		Assert.Equal("BYE", dialogMenu.Dialog.CurrentLine.CleanText);
		dialogMenu.NextDialog();
		dialogMenu.NextDialog();

		Assert.True(guide.Dialog.HasIntroduced);
		Assert.False(world.Player.IsTalking);
		RunUntil(() => Menus.Menus.Current == Menus.InGameMenu, 600);
		Assert.True(world.Game.CameraSystem.GameCameraFollow.enabled);
	}
}
