using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// Talking to an NPC, from the interaction through its lines and a question to the end of
/// the dialog, back in the game; an NPC wandering once the player sees it.
/// </summary>
public class NpcTests : GameTest
{
	[Fact]
	public void GuidesIntroductionAsksTheGenderAndTheAnswerSetsIt()
	{
		StartOwned();
		Play();
		GameManager game = Manager<GameManager>.Instance;
		NPC guide = game.NPCs[NPC.NPCType.PigFemale];
		UILabel text = DialogMenu.transform.Find("Anchor_Bottom/DialogPanel/Dialog").GetComponent<UILabel>();
		int events = GameAnalytics.Events.Count;

		game.Player.InteractWithEntity(guide);
		RunUntil(() => DialogMenu.Enabled && !game.CameraSystem.IsTransitioning);
		Assert.True(game.Player.IsTalking);
		Assert.Same(guide.Dialog, DialogMenu.Dialog);
		RunUntil(() => text.text == "HELLO");
		DialogMenu.NextDialog();
		Assert.True(DialogMenu.Dialog.IsQuestion);
		RunUntil(() => text.text == "BOY_OR_GIRL");
		DialogMenu.SelectAnswer(0);
		Assert.Equal("HI_BOY", DialogMenu.Dialog.CurrentLine.CleanText);
		RunThrough(() => !DialogMenu.Enabled);

		Assert.Equal(PlayerData.Genders.Male, Manager<DataManager>.Instance.PlayerData.Gender);
		Assert.Contains("user:gender:male", GameAnalytics.Events.Skip(events));
		Assert.True(guide.Dialog.HasIntroduced);
		Assert.False(game.Player.IsTalking);
		RunUntil(() => Manager<MenuManager>.Instance.Menus.Current == Manager<MenuManager>.Instance.InGameMenu);
		Assert.True(game.CameraSystem.GameCameraFollow.enabled);
	}

	/// <summary>
	/// Walks the player up and left while the NPC is near the screen's top or left edge, so it comes
	/// and stays on screen, until done.
	/// </summary>
	private static bool Follow(NPC npc, bool done)
	{
		Vector3 view = Game.CameraSystem.GameCamera.WorldToViewportPoint(npc.CachedTransform.position);
		Input.SetKey(KeyCode.W, !done && view.y > 0.8f);
		Input.SetKey(KeyCode.A, !done && view.x < 0.2f);
		return done;
	}

	[Fact]
	public void AnNpcComingOnScreenWandersToAFreeTileAndTheFramesGoOn()
	{
		StartOwned();
		Play();
		PlayIntro();
		NPC goat = Game.NPCs[NPC.NPCType.Goat];
		Assert.True(goat.OutOfScreen);

		RunUntil(() => Follow(goat, goat.HandlePath.CurrentSettings != null));
		Vector3 tile = goat.HandlePath.CurrentSettings.ClickPosition;
		Assert.True(GridData.CheckLocation("Teleport", goat.WorldLayer, (int)tile.x, (int)tile.z));
		RunUntil(() => Follow(goat, goat.HandlePath.ReachedTarget));
	}
}
