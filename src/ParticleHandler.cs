using UnityEngine;
using System.Collections;

/// <summary>
/// Drives a particle effect's emitters from a mode: Active emits without end, Emit starts
/// emitting, Stop emits for the duration and then stops, Destroy emits for the duration and then
/// removes the effect, None leaves the emitters off until a later HandleMode.
/// </summary>
public class ParticleHandler : MonoBehaviour
{
	public enum ParticleMode
	{
		None,
		Active,
		Emit,
		Stop,
		Destroy
	}

	private ParticleMode mode = ParticleMode.None;
	private float duration;
	private Transform cachedTransform;
	private Coroutine coroutine;

	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}

	/// <summary>
	/// Sets the effect up; with enableAfter the emitters stay off that long before the mode
	/// starts.
	/// </summary>
	public void Init(ParticleMode _mode, float _duration = 0, float enableAfter = 0)
	{
		duration = _duration;

		if (enableAfter > 0)
		{
			SetEmitting(false, true);
			mode = _mode;
			coroutine = StartCoroutine(DelayedMode(_mode, enableAfter));
		}
		else
		{
			HandleMode(_mode);
		}
	}

	/// <summary>
	/// Switches the effect to a mode; includeChildren also drives the emitters of child objects.
	/// </summary>
	public void HandleMode(ParticleMode _mode, bool includeChildren = true)
	{
		mode = _mode;

		if (coroutine != null)
		{
			StopCoroutine(coroutine);
			coroutine = null;
		}

		switch (mode)
		{
			case ParticleMode.None:
				SetEmitting(false, includeChildren);
				break;
			case ParticleMode.Active:
			case ParticleMode.Emit:
				SetEmitting(true, includeChildren);
				break;
			case ParticleMode.Stop:
				if (duration > 0)
				{
					SetEmitting(true, includeChildren);
					coroutine = StartCoroutine(StopAfter(duration, includeChildren, false));
				}
				else
				{
					SetEmitting(false, includeChildren);
				}
				break;
			case ParticleMode.Destroy:
				SetEmitting(true, includeChildren);
				coroutine = StartCoroutine(StopAfter(duration, includeChildren, true));
				break;
		}
	}

	private IEnumerator DelayedMode(ParticleMode _mode, float delay)
	{
		yield return new WaitForSeconds(delay);
		coroutine = null;
		HandleMode(_mode);
	}

	private IEnumerator StopAfter(float time, bool includeChildren, bool destroy)
	{
		yield return new WaitForSeconds(time);
		SetEmitting(false, includeChildren);
		coroutine = null;

		if (destroy)
		{
			Destroy(gameObject);
		}
	}

	private void SetEmitting(bool emit, bool includeChildren)
	{
		ParticleEmitter[] emitters = includeChildren ? GetComponentsInChildren<ParticleEmitter>(true) : GetComponents<ParticleEmitter>();
		foreach (ParticleEmitter emitter in emitters)
		{
			emitter.emit = emit;
		}
	}
}
