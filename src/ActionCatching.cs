using UnityEngine;

/// <summary>
/// Players actions while catching.
/// </summary>
public class ActionCatching : CharacterAction
	{
	/// <summary>
	/// The catched insect.
	/// </summary>
	private Insect caughtInsect = null;

	/// <summary>
	/// Initializes a new instance of the <see cref="ActionCatching"/> class.
	/// </summary>
	public ActionCatching()
		{
		// Do nothing
		}

	/// <summary>
	/// Initializes the specified parameters.
	/// </summary>
	/// <param name="_character">
	/// Character attributed to this action.
	/// </param>
	/// <param name="_targetPosition">
	/// Target position.
	/// </param>
	/// <param name="handleEquipment">
	/// Should the equpiment be handled?
	/// </param>
	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
		{
		// Base
		base.Initialize(_character, _targetPosition, handleEquipment);

		// Catchers
		caughtInsect = Manager<GameManager>.Instance.InsectSystem.TryCatchZone(character.CachedTransform.position, character.CachedTransform.eulerAngles.y);
		// The animation is picked from the insect in the zone at the character's position. Handle
		// checks the zone again at the target position, so the result may differ.
		if (caughtInsect != null)
			{
			switch(caughtInsect.InsectType)
				{
				// Flying and crawling insects each play a different net swing.
				case Insect.InsectTypes.FLYING:
					animation = "swingnet";
					// Both swings end the action at 47.5% of the clip length.
					length = character.AnimationComponent.Length(animation) * 0.475f;
					break;
				case Insect.InsectTypes.CRAWLING:
					animation = "swingnetground";
					length = character.AnimationComponent.Length(animation) * 0.475f;
					break;
				}
			}
		else
			{
			// A miss still plays the airborne swing.
			animation = "swingnet";
			length = character.AnimationComponent.Length(animation) * 0.475f;
			}
		}

	/// <summary>
	/// Handles the action.
	/// </summary>
	public override void Handle()
		{
		// Try to catch
		caughtInsect = Manager<GameManager>.Instance.InsectSystem.TryCatchZone(targetPosition, character.CachedTransform.eulerAngles.y);
		// The catch is decided here, at the target position, not by the result found in
		// Initialize.
		if (caughtInsect != null)
			{
			// Set local record if necessary
			bool recordAchieved = Manager<LeaderboardManager>.Instance.SetLocalRecord(caughtInsect.InsectName.ToString(), caughtInsect.Length, ItemCollectableData.CollectableTypes.Bug);

			// XP
			Manager<LevelManager>.Instance.AddXP(Manager<GameManager>.Instance.InsectSystem.CaughtInsectItem.CurrentStage.CollectableData.XP, true, false);

			// Add value to caught item
			Item caughtItem = Manager<GameManager>.Instance.ItemSystem.CreateStoredItem(caughtInsect.GetInsectName(caughtInsect.InsectName), 1, false, true, true, FeedbackMessage.MessageTypes.ItemTransferred);

			// Update quest
			Manager<QuestManager>.Instance.UpdateObjectives(Objective.ObjectiveTypes.Catch, Objective.UpdateTypes.Add, caughtItem);

			// Show caught popup
			Manager<MenuManager>.Instance.Set<Popup>("BugCaughtPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
			((BugCaughtPopup)Manager<MenuManager>.Instance.Get<Popup>("BugCaughtPopup")).UpdatePanel(caughtItem, true, !recordAchieved);

			// Kill insect
			Manager<GameManager>.Instance.InsectSystem.DestroyInsect(caughtInsect);

			// Add notification
			Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.CaughtBug, Manager<GameManager>.Instance.InsectSystem.CaughtInsectsInSession);

			// Clear local instance
			caughtInsect = null;
			}

		// Perform handle on base
		base.Handle();
		}
	}
