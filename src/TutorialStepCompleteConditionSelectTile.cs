/*
 * Completes the condition when the player selects the grid tile holding the tutorial's current
 * target, optionally also requiring that the grid location derived from the player's transform and
 * the action name equals that target. CheckCompletion converts the clicked position in objects[1]
 * to grid terms, and AlreadyCompleted makes a similar test against the player's last clicked tile.
 */
using System;
using UnityEngine;

public class TutorialStepCompleteConditionSelectTile : TutorialStepCompleteCondition
{
	#region properties
	
	
	[SerializeField] private bool useAction;
	[SerializeField] private Actions action;
	/// <summary>
	/// This field has no SerializeField, so it starts at its default value, Target, which is the
	/// only member of SelectTypes.
	/// </summary>
	private SelectTypes selectType;
	public bool UseAction
	{
		get { return useAction; }
		set { useAction = value; }
	}
	
	public Actions Action
	{
		get { return action; }
		set { action = value; }
	}
	public SelectTypes SelectType
	{
		get { return selectType; }
		set { selectType = value; }
	}

	
	#endregion
	
	#region methods

	public override bool AlreadyCompleted()
	{
		switch (selectType)
		{
			case SelectTypes.Target:
				if (Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget == GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.Controls.LastClickedTile))
				{
					// With useAction set, this returns false when the action location differs from the
					// target.
					if (useAction && Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget != GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, action.ToString()))
					{
						// CheckCompletion also refuses when the two are unequal, so the same
						// placement gives the same result in the two methods.
						return false;
					}

					return true;
				}

				break;
		}

		return false;
	}
	
	public override void CheckCompletion(params object[] objects)
	{
		if (!ConditionMatch(objects[0]))
			return;

		// The clicked point and the target both go through GetGridPosition on the player's world
		// layer before the comparison, so they are compared in the same grid terms.
		Vector3 selectedPosition = GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, (Vector3) objects[1]);

		if (selectedPosition == GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget))
		{
			// The action name comes from action.ToString(), so renaming an Actions member changes
			// the string passed to GetGridLocation.
			if (useAction && Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget != GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, action.ToString()))
			{
				return;
			}
			Step.CompletedCondition(this);
		}
	}

	#endregion
	
	#region enums
	
	public enum Actions
	{
		Dropping, 
		Ploughing, 
		Farming, 
		Watering, 
		Harvesting
	}

	public enum SelectTypes
	{
		Target
	}

	#endregion
}
