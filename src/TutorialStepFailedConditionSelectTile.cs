/*
 * Fails the step when a selected tile does not match the tutorial's current target. Both checks
 * compare grid-snapped positions. When useAction is set, a target that equals the grid location
 * found near the player for the action also counts as a match.
 */
using UnityEngine;
using System;

/// <summary>
/// Tutorial step failed condition select tile - fails a condition if a tile is selected
/// </summary>
public class TutorialStepFailedConditionSelectTile : TutorialStepFailedCondition
{
    public enum SelectTypes
    {
        Target
    }

    [SerializeField]
    private bool useAction = false;

    [SerializeField]
    private TutorialStepCompleteConditionSelectTile.Actions action;

    /// <summary>
    /// Not serialized, so it is not saved with the asset and starts as Target.
    /// </summary>
    private SelectTypes selectType = SelectTypes.Target;

    #region Properties

    public bool UseAction
    {
        get { return useAction; }
        set { useAction = value; }
    }

    public TutorialStepCompleteConditionSelectTile.Actions Action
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

    /// <summary>
    /// Check if the condition has been failed already
    /// </summary>
    public override bool AlreadyFailed()
    {
        switch (selectType)
        {
            case SelectTypes.Target:
                // Fails only if the target differs from the last clicked tile and, when useAction
                // is set, also differs from the action location near the player.
                if (Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget != GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.Controls.LastClickedTile, false))
                    if (!useAction || Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget != GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, action.ToString(), false, false))
                        return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// Check if the condition has been failed
    /// </summary>
    public override void CheckFailed(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
            return;

        // objects[1] must be a boxed Vector3. Both it and CurrentTarget are snapped before they
        // are compared, so two clicks inside the same cell count as the same tile.
        Vector3 gridPos = (Vector3)objects[1];

        gridPos = GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, gridPos, false);

        if (gridPos != GridData.GetGridPosition(Manager<GameManager>.Instance.Player.WorldLayer, Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget, false))
            if (!useAction || Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget != GridData.GetGridLocation(Manager<GameManager>.Instance.Player.WorldLayer, Manager<GameManager>.Instance.Player.CachedTransform, action.ToString(), false, false))
                Step.Failed(this);
    }
}
