/*
 * Runs both halves of fishing through one action class: Initialize casts when the character is not
 * already using equipment, and otherwise reels in. A cast sets up an endless action; when Handle
 * sees the cast animation, it switches to the idle pose and starts the fish system. Reeling in
 * either refreshes the last-chance pearls, reels in a caught fish or cancels. Handle then branches
 * on the current animation name to award the catch or just close the fishing UI.
 */
using UnityEngine;

public class ActionFishing : CharacterAction
{
	private Item fishItem;

	public override void Initialize(Character _character, UnityEngine.Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		if (this.character.Mode != Character.Modes.UsingEquipment)
		{
			this.StartFishing();
		}
		else
		{
			this.StopFishing();
		}
	}

	public void StartFishing()
	{
		// A zero target position, or a tile the fish system reports as blocked, cancels the cast.
		if (this.targetPosition != Vector3.zero && !Manager<GameManager>.Instance.FishSystem.TileIsBlocked(Mathf.RoundToInt(this.targetPosition.x), Mathf.RoundToInt(this.targetPosition.z)))
		{
			this.animation = "idletofish";
			this.length = this.character.AnimationComponent.Length(this.animation);
			this.updateMixing = true;
			this.endless = true;
			this.stopTimer = false;
			this.character.EquipedItem.GetAnimation().Play(this.animation);
			// The camera and the fish system both use the target flattened to height 0.
			Manager<GameManager>.Instance.CameraSystem.GameCameraFollow.StartDifferentFocus(new Vector3(this.targetPosition.x, 0f, this.targetPosition.z), 1f);
			Manager<AudioManager>.Instance.Play("hengel-zwaaien", false, 0f, false);
			Manager<MenuManager>.Instance.InGameMenu.HandleFishing(true);
		}
		else
		{
			this.character.Cancel();
		}
	}

	public void StopFishing()
	{
		this.fishItem = Manager<GameManager>.Instance.FishSystem.CaughtFishItem();
		// On a last chance with a fishing floater present, only the pearl count is set to 5;
		// fishing is not stopped and no animation is chosen here.
		if (Manager<GameManager>.Instance.FishSystem.LastChance && (this.character as Player).AreaIndicators.FishingIndicator.Floater != null)
		{
			(this.character as Player).AreaIndicators.FishingIndicator.Floater.UpdatePearls(5);
		}
		else
		{
			if ((this.character as Player).AreaIndicators.FishingIndicator.Floater != null)
			{
				(this.character as Player).AreaIndicators.FishingIndicator.Floater.RemovePearls();
			}
			if (this.fishItem != null && Manager<GameManager>.Instance.FishSystem.CaughtFish)
			{
				this.animation = "fishbitetoreelin";
				// The reel-in uses only 15% of its animation length, and its name is what Handle
				// matches to award the catch.
				this.length = this.character.AnimationComponent.Length(this.animation) * 0.15f;
				this.updateMixing = false;
				this.character.EquipedItem.GetAnimation().Play(this.animation);
				Manager<GameManager>.Instance.FishSystem.FishBiting.SilhouetteChild.SetActive(false);
			}
			else
			{
				this.animation = "fishcancel";
				this.length = this.character.AnimationComponent.Length(this.animation);
				this.updateMixing = false;
				this.character.EquipedItem.GetAnimation().Play(this.animation);
			}
			// The equipment fishing button is looked up by the player's equipped item ID, and its
			// interaction state is reset if it is present.
			FloaterObject floater = Manager<MenuManager>.Instance.FloaterObjects.GetFloater(FloaterObjects.FloaterTypes.FishingButtonFloater, Manager<GameManager>.Instance.Player.EquipedItem.ID, null, ButtonFloater.ButtonFloaterTypes.Equipment, false);
			if (floater != null)
			{
				(floater as FishingButtonFloater).InteractionState.ResetState();
			}
			Manager<GameManager>.Instance.FishSystem.StopFishing();
		}
	}

	public override void Handle()
	{
		// Handle dispatches on the character's current animation name, so each name here must
		// match the names set in StartFishing, StopFishing and Handle itself.
		if (this.character.AnimationComponent.Current == "idletofish")
		{
			this.character.SetAnimation(0f, "fishingidle");
			this.character.EquipedItem.GetAnimation().Play("fishingidle");
			Manager<GameManager>.Instance.FishSystem.StartFishing(new Vector3(this.targetPosition.x, 0f, this.targetPosition.z));
		}
		else if (this.character.AnimationComponent.Current == "fishbitetoreelin")
		{
			// The leaderboard records the fish length, and the popup later receives the negation
			// of whether this set a new record.
			bool isNewRecord = Manager<LeaderboardManager>.Instance.SetLocalRecord(this.fishItem.ID, Manager<GameManager>.Instance.FishSystem.FishBiting.FishLength, ItemCollectableData.CollectableTypes.Fish);
			Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.CaughtFish, new object[]
			{
				Manager<GameManager>.Instance.FishSystem.CaughtFishInSession
			});
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Catch, Objective.UpdateTypes.Add, this.fishItem);
			if (this.fishItem.CurrentStage.InformationData.Category == ItemInformationData.Categories.Collectable)
			{
				Manager<LevelManager>.Instance.AddXP(this.fishItem.CurrentStage.CollectableData.XP, true, false);
			}
			Manager<MenuManager>.Instance.Set<Popup>("FishCaughtPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			(Manager<MenuManager>.Instance.Get<Popup>("FishCaughtPopup") as FishCaughtPopup).UpdatePanel(this.fishItem, true, !isNewRecord);
			Manager<MenuManager>.Instance.InGameMenu.HandleFishing(false);
			Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = Vector3.zero;
			this.character.EquipedItem.GetAnimation().Play("fishcancel");
			// Setting the cancel clip's time to its full length jumps the rod straight to the
			// clip's last frame.
			this.character.EquipedItem.GetAnimation()["fishcancel"].time = this.character.EquipedItem.GetAnimation()["fishcancel"].length;
			Manager<GameManager>.Instance.Player.ResetAnimation(true);
			Manager<GameManager>.Instance.ItemSystem.StoreItem(this.fishItem, false);
			// The biting fish is destroyed, then both biting references in the fish system are
			// cleared, along with this action's fish item.
			Manager<GameManager>.Instance.FishSystem.DestroyFish(Manager<GameManager>.Instance.FishSystem.FishBiting);
			Manager<GameManager>.Instance.FishSystem.FishBiting = null;
			Manager<GameManager>.Instance.FishSystem.FishBitingItem = null;
			this.fishItem = null;
		}
		else if (this.character.AnimationComponent.Current == "fishcancel")
		{
			Manager<MenuManager>.Instance.InGameMenu.HandleFishing(false);
			Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = Vector3.zero;
		}
		base.Handle();
	}
}
