using UnityEngine;

/// <summary>
/// Players actions while burying.
/// </summary>
public class ActionBurying : CharacterAction
	{
	/// <summary>
	/// Initializes a new instance of the <see cref="ActionBurying"/> class.
	/// </summary>
	public ActionBurying()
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
	/// <param name="_targetEntity">
	/// Target entity.
	/// </param>
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
		{
		// Initialize
		base.Initialize(_character, _targetPosition, _targetEntity);

		// Variables
		animation = "placeitem";
		// The action finishes halfway through the placeitem animation.
		length = character.AnimationComponent.Length(animation) * 0.5f;
		// Turned off so this action's animation is not blended with others.
		updateMixing = false;

		// Perform operation
		character.LookAtPoint(Manager<GameManager>.Instance.ItemSystem.TargetPosition);
		}

	/// <summary>
	/// Handles the action.
	/// </summary>
	public override void Handle()
		{
		// Get object tile data
		ObjectTileData tileData = character.World3D.WorldData.GetObjectTileDataLayer(Manager<GameManager>.Instance.ItemSystem.TargetPosition, character.WorldLayer);

		// Get hole
		Hole hole = tileData.HoleObject;

		// Perform operation and set attributes
		targetEntity = Manager<GameManager>.Instance.ItemSystem.BuryItem(targetEntity.Item);
		// BuryItem may return null. The hole is closed and the tutorial is checked either way,
		// with a null target.
		if (targetEntity != null)
			{
			// Set attributes
			hole.BuriedItem = targetEntity.Item;

			// Check for tutorial condition
			Manager<TutorialManager>.Instance.CheckConditions(new object[]
				{
				TutorialStep.Condition.BuryItem,
				hole.BuriedItem
				});
			}

		// Close hole with done
		hole.CloseHole();

		// Update character interaction
		((Player)character).UpdateInteraction();

		// Check for tutorial
		Manager<TutorialManager>.Instance.CheckConditions(new object[]
			{
			TutorialStep.Condition.Action,
			TutorialStepCompleteConditionAction.ActionTypes.Burying,
			targetEntity
			});

		// Perform handle on base
		base.Handle();
		}
	}
