using System.Linq;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 44: talking to an NPC, from the interaction through its lines and a question to the end of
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

	[Fact]
	public void AnNpcComingOnScreenWandersToAFreeTileAndTheFramesGoOn()
	{
		StartOwned();
		Play();
		PlayIntro();
		GameManager game = Manager<GameManager>.Instance;
		NPC goat = game.NPCs[NPC.NPCType.Goat];
		Assert.True(goat.OutOfScreen);

		RunUntil(() =>
		{
			Vector3 view = game.CameraSystem.GameCamera.WorldToViewportPoint(goat.CachedTransform.position);
			Input.SetKey(KeyCode.W, view.y > 0.8f);
			Input.SetKey(KeyCode.A, view.x < 0.2f);
			return goat.HandlePath.CurrentSettings != null;
		});
		Input.SetKey(KeyCode.W, false);
		Input.SetKey(KeyCode.A, false);

		Vector3 tile = goat.HandlePath.CurrentSettings.ClickPosition;
		Assert.True(GridData.CheckLocation("Teleport", goat.WorldLayer, (int)tile.x, (int)tile.z));
		RunUntil(() => goat.HandlePath.ReachedTarget);
	}
}
