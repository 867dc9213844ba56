using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puzzle button.
/// </summary>
public class PuzzleButton : UIObject {
	#region Main Attributes
	/// <summary>
	/// The coroutine.
	/// </summary>
	private Coroutine coroutine;

	/// <summary>
	/// The animate object.
	/// </summary>
	private AnimateObject animateObject;
	#endregion

	#region Main Methods
	/// <summary>
	/// Updates the active.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void UpdateActive(bool enable) {
		if(enable) {
			Enable();
		}
		else {
			Disable();
		}
	}

	/// <summary>
	/// Removes this button from the puzzle popup.
	/// </summary>
	public void Remove() {
		// Runs once: a coroutine already running, or a failed removal from the popup, stops a
		// second start.
		if(coroutine == null && (Manager<MenuManager>.Instance.Get<Popup>("PuzzlePopup") as PuzzlePopup).RemovePuzzleButton(this)) {
			coroutine = StartCoroutine(HandleAnimation());
		}
	}

	/// <summary>
	/// Handles the animation.
	/// </summary>
	public IEnumerator HandleAnimation() {
		// Plays on the first child; the animation is set to destroy itself when done.
		animateObject = GameResources.InitAnimation("puzzlepieceunlock", AnimateObject.AnimationMode.DestroyAnimation, transform.GetChild(0).gameObject, Vector3.zero, 0f, null);

		while(animateObject.IsPlaying) {
			yield return 0;
		}

		GameResources.CreateParticle("UI_BURST", null, transform.GetChild(0).position);
		// Forced, because HandleComplete otherwise acts only while the coroutine field is set.
		HandleComplete(true);
	}

	/// <summary>
	/// Handles the complete.
	/// </summary>
	/// <param name="forceFinish">If set to <c>true</c> force finish.</param>
	public void HandleComplete(bool forceFinish = false) {
		// Without the force flag, a call after completion or before any start does nothing.
		if(forceFinish || coroutine != null) {
			coroutine = null;
			// Expects an animation to exist; a forced call before one started would hit a null
			// reference.
			animateObject.StopAnimation(false);
			animateObject = null;
			Disable();
		}
	}
	#endregion
}
