/*
 * Plays a two-stage camera transition around the player when the step part runs. The coroutine is
 * hosted by TutorialManager because the part itself cannot start coroutines.
 */
using UnityEngine;
using System.Collections;

public class TutorialStepPartTransition : TutorialStepExecutePart {

    public override void Execute(bool priority)
    {
        Manager<TutorialManager>.Instance.StartCoroutine(CircleTransition());

        base.Execute(priority);
    }

    public override void CleanupPart()
    {
        base.CleanupPart();
    }

    // transition
    IEnumerator CircleTransition()
    {
        Manager<MenuManager>.Instance.Set<Transition>("CircleTransition", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        // Starts the transition at index 14 on the player, waits for its TotalTime, then starts
        // index 15 at the player's position read after the wait.
        Manager<GameManager>.Instance.CameraSystem.StartTransitionFocusPoint(Manager<GameManager>.Instance.CameraSystem.Transitions[14], Manager<GameManager>.Instance.Player.CachedTransform.position);
        yield return new WaitForSeconds(Manager<GameManager>.Instance.CameraSystem.Transitions[14].TotalTime);
        Manager<GameManager>.Instance.CameraSystem.StartTransitionFocusPoint(Manager<GameManager>.Instance.CameraSystem.Transitions[15], Manager<GameManager>.Instance.Player.CachedTransform.position);
    }
}
