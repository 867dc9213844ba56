/*
 * Drives a slider from a start fraction to an end fraction over a duration. StartProgress sets the
 * range and launches the Automatic coroutine. When time runs out, StopProgress snaps the slider to
 * the end value and restores the default range of 0 to 1 over one second.
 */
using UnityEngine;
using System.Collections;

public class ProgressBarFloater : FloaterObject
{	
	protected float percentage;

	private float startPercentage;

	private float endPercentage = 1f;

	private float duration = 1f;

	protected UISlider percentageSlider;

	public override void Initialize (string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{		
		base.Initialize (_id, _type, _entity, _worldPosition);

		// Caching only when absent keeps a repeated Initialize from throwing on the duplicate key.
		if (!cachedTransforms.ContainsKey ("Bar")) {
			cachedTransforms.Add ("Bar", CachedTransform.FindChild ("Bar"));
		}

		percentageSlider = cachedTransforms ["Bar"].GetComponent<UISlider> ();
	}

	public void StartProgress (float _startPercentage, float _endPercentage, float _duration)
	{		
		startPercentage = _startPercentage;
		endPercentage = _endPercentage;
		duration = _duration;
		percentage = startPercentage;

		UpdateProgress ();
		StartCoroutine ("Automatic");
	}

	public virtual void UpdateProgress ()
	{		
		percentageSlider.value = percentage;
	}

	public void StopProgress ()
	{
		StopCoroutine ("Automatic");

		percentage = endPercentage;
		UpdateProgress();

		startPercentage = 0f;
		endPercentage = 1f;
		duration = 1f;
	}

	public IEnumerator Automatic ()
	{
		float factor = endPercentage - startPercentage;
		float startTime = Time.time;
		float elapsed = 0f;

		while (elapsed < duration) {
			elapsed = Time.time - startTime;

			// Linear interpolation. Example: start 0.2, end 0.8, duration 2 and one second elapsed
			// give 0.2 + 0.5 × 0.6 = 0.5. The last step may pass the end value until StopProgress
			// sets it exactly.
			percentage = startPercentage + elapsed / duration * factor;
			UpdateProgress ();

			yield return new WaitForSeconds (Time.deltaTime);
		}

		StopProgress ();
		yield return true;
	}
}
