/*
 * Restricts the player during a tutorial to walking to the current tutorial target. Dragging is
 * not supported: each frame the player decelerates, and only a released touch is handled. When no
 * navigation settings are active, a tap within a squared distance of 1.5 of the target starts
 * forced navigation next to it, as long as the player is not already that close. It then records
 * the target as the clicked tile and reports a ClickOn condition. CanClickOnTarget can switch all
 * input off.
 */
using UnityEngine;

public class TutorialTouchControls : Controls
{
#region Variables
    private Timer tapCooldownTimer = new Timer(0.2f);

    private bool canClickOnTarget = true;
#endregion

#region Properties
    public bool CanClickOnTarget
    {
        get { return canClickOnTarget; }
        set { canClickOnTarget = value; }
    }
#endregion

#region Default Methods
    public TutorialTouchControls(Player _player)
    {
        Init(_player);
        tapCooldownTimer.Start(true);
    }
#endregion

#region Class Specific Methods
    public override void HandleInput()
    {
        if (player.IsInactive || !canClickOnTarget)
        {
            return;
        }

        // Slows the player every frame, so movement comes only from navigation started on tap.
        player.Decelerate();

        if (Manager<GameManager>.Instance.InputSystem.TouchEnded())
        {
            HandleTouchEnded();
        }
    }

    void HandleTouchEnded()
    {
        // Taps are ignored while path settings exist, which keeps one forced walk from being
        // replaced.
        if (player.HandlePath.CurrentSettings == null)
        {
            Vector3 groundHit = Manager<GameManager>.Instance.InputSystem.CameraPlaneIntersection();
            Vector3 clickWorldPosition = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget;

            if ((groundHit - clickWorldPosition).sqrMagnitude < 1.5f)
            {
                if ((player.CachedTransform.position - clickWorldPosition).sqrMagnitude > 1.5f)
                {
                    HandlePath.PathSettings newSettings = new HandlePath.PathSettings();
                    // Forced navigation is not cancelled by keyboard or drag input in
                    // FullTouchControls.
                    newSettings.ForcedNavigation = true;
                    newSettings.LookAtOnComplete = true;
                    newSettings.LookAtOnCompletePosition = clickWorldPosition;
                    // A non-zero PathFindCorrection picks the stop point, scaled by 0.8 from the
                    // rounded target; otherwise the stop point is half a unit toward the player,
                    // so target (4, 0, 2) with the player at (4, 0, 6) gives (4, 0, 2.5).
                    if(Manager<TutorialManager>.Instance.TutorialInfo.PathFindCorrection != Vector3.zero)
                    {
                        player.SetNavigating(new Vector3(Mathf.RoundToInt(clickWorldPosition.x), 
                            Mathf.RoundToInt(clickWorldPosition.y), 
                            Mathf.RoundToInt(clickWorldPosition.z)) + Manager<TutorialManager>.Instance.TutorialInfo.PathFindCorrection*0.8f, 
                            newSettings);
                    } else
                    {
                        player.SetNavigating(new Vector3(Mathf.RoundToInt(clickWorldPosition.x), 
                            Mathf.RoundToInt(clickWorldPosition.y), 
                            Mathf.RoundToInt(clickWorldPosition.z)) + (player.CachedTransform.position - clickWorldPosition).normalized / 2f, 
                            newSettings);
                    }
                    LastClickedTile = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTarget;
                    Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.ClickOn);
                }
            }
        }
    }
#endregion
}
