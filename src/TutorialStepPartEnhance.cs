/*
 * After enhanceTime seconds, advances the tutorial's current target entity. With no time event it
 * evolves a plant or upgrades a structure; otherwise it hides the event's enhancers progress
 * floater and calls Enhance with the event's own Duration. Both coroutines run on the tutorial
 * manager and read the target and timeEvent fields that Execute sets.
 */
using System.Collections;
using UnityEngine;

public class TutorialStepPartEnhance : TutorialStepExecutePart
{
	[SerializeField] public float enhanceTime;
	private TimeEvent timeEvent;
	private Entity target;

	public override void Execute(bool priority)
	{
		base.Execute(priority);
		
		target = Manager<TutorialManager>.Instance.TutorialInfo.CurrentTargetEntity;

		if (target != null)
		{
			timeEvent = (TimeEvent) target.GameEvent;

			if (timeEvent == null)
			{
				Manager<TutorialManager>.Instance.StartCoroutine(Evolve(enhanceTime));
			}
			else
			{
				timeEvent.EnhancersProgressBarFloater.HideObject();
				Manager<TutorialManager>.Instance.StartCoroutine(Enhance(enhanceTime));
			}
		}
	}

	public IEnumerator Evolve(float time)
	{
		float timeLeft = time;

		// With a time of zero or less the loop is skipped and the action happens as soon as the
		// coroutine starts; 0.5 s at 60 fps waits about 30 frames.
		while (timeLeft > 0)
		{
			timeLeft -= Time.deltaTime;
			yield return null;
		}
		
		Plant p = target as Plant;
		Structure s = target as Structure;
		if(p != null)
			p.Evolve();
		if (s != null)
			s.Upgrade(false);
	}
	
	public IEnumerator Enhance(float time)
	{
		float timeLeft = time;

		while (timeLeft > 0)
		{
			timeLeft -= Time.deltaTime;
			yield return null;
		}
		
		timeEvent.Enhance(timeEvent.Duration, false);
	}
}
