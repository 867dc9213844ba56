/// <summary>
/// Wraps the UnityEngine.Animation component on the transform given to Init, which every other
/// member reads. Update cross-fades to the current clip whenever it changes or stops playing,
/// except while an override coroutine runs. OverrideAnimation plays another clip for a set time,
/// optionally on a higher layer limited to one transform through mixing, then plays current again.
/// mixingTransforms lists clips that have mixing, newest first, and UpdateMixing replays them.
/// </summary>
public class CharacterAnimation : UnityEngine.MonoBehaviour
{
	private UnityEngine.Coroutine coroutine;

	private UnityEngine.Transform path;

	private string previous = string.Empty;

	private string current = string.Empty;

	private float speedFactor = 1f;

	private float blending = 0.2f;

	private int overrideCount;

	private System.Collections.Generic.List<string> mixingTransforms = new System.Collections.Generic.List<string>();

	public string Previous
	{
		get
		{
			return previous;
		}
	}

	public string Current
	{
		get
		{
			return current;
		}
		set
		{
			// Moving the old value into previous makes previous differ from current, which Update
			// takes as the signal to cross-fade.
			previous = current;
			current = value;
		}
	}

	public float SpeedFactor
	{
		set
		{
			speedFactor = value;
		}
	}

	public float Blending
	{
		get
		{
			return blending;
		}
		set
		{
			blending = value;
		}
	}

	public bool IsInactive
	{
		get
		{
			return coroutine != null;
		}
	}

	public void Init(UnityEngine.Transform _path)
	{
		path = _path;
	}

	public bool IsPlaying(string _animation)
	{
		return path.GetComponent<UnityEngine.Animation>().IsPlaying(_animation);
	}

	public void SetSpeed(string _animation, float _speed)
	{
		path.GetComponent<UnityEngine.Animation>()[_animation].speed = _speed * speedFactor;
	}

	public float Length(string _animation)
	{
		// Length is divided by speed to give real seconds. For example, a 2-second clip at speed
		// 0.5 lasts 4 seconds. At speed 0 the float division gives infinity.
		return path.GetComponent<UnityEngine.Animation>()[_animation].length / path.GetComponent<UnityEngine.Animation>()[_animation].speed;
	}

	public void SetTime(string _animation, float _time)
	{
		path.GetComponent<UnityEngine.Animation>()[_animation].time = _time;
	}

	public void AddMixing(string _animation, UnityEngine.Transform _transform, int _layer = 0)
	{
		path.GetComponent<UnityEngine.Animation>()[_animation].layer = _layer;
		path.GetComponent<UnityEngine.Animation>()[_animation].AddMixingTransform(_transform);
		EnableMixing(_animation);
	}

	public bool ContainsMix(string _animation)
	{
		return mixingTransforms.Contains(_animation);
	}

	public void RemoveMixing(string _animation, UnityEngine.Transform _transform)
	{
		if (mixingTransforms.Contains(_animation))
		{
			path.GetComponent<UnityEngine.Animation>()[_animation].layer = 0;
			path.GetComponent<UnityEngine.Animation>()[_animation].RemoveMixingTransform(_transform);
			DisableMixing(_animation);
		}
	}

	public void EnableMixing(string _animation)
	{
		// New names go to the front, and duplicates are kept. DisableMixing removes only the first
		// match.
		mixingTransforms.Insert(0, _animation);
	}

	public void DisableMixing(string _animation)
	{
		mixingTransforms.Remove(_animation);
	}

	public void UpdateMixing()
	{
		foreach (string mixingTransform in mixingTransforms)
		{
			path.GetComponent<UnityEngine.Animation>().Play(mixingTransform);
		}
	}

	public void OverrideAnimation(string _animation, UnityEngine.Transform _transform, int _layer = 0, float time = 0f, bool resetAsCurrent = false)
	{
		// Each override gets a new count, so only the most recent one restores playback and clears
		// coroutine.
		overrideCount++;
		coroutine = StartCoroutine(AnimationOverride(_animation, _transform, _layer, time, resetAsCurrent));
	}

	private System.Collections.IEnumerator AnimationOverride(string _animation, UnityEngine.Transform _transform, int _layer = 0, float time = 0f, bool resetAsCurrent = false)
	{
		int overrideId = overrideCount;
		// A time of 0 means use the clip's speed-adjusted length.
		float length = ((!(time == 0f)) ? time : Length(_animation));
		float elapsed = 0f;
		if (_layer == 0)
		{
			path.GetComponent<UnityEngine.Animation>().CrossFade(_animation, blending);
		}
		else
		{
			AddMixing(_animation, _transform, _layer);
			path.GetComponent<UnityEngine.Animation>().CrossFade(_animation, blending);
		}
		while (elapsed < length)
		{
			elapsed += UnityEngine.Time.deltaTime;
			// Each pass adds the frame's deltaTime to elapsed and waits about that long, so the
			// loop lasts roughly length seconds.
			yield return new UnityEngine.WaitForSeconds(UnityEngine.Time.deltaTime);
		}
		if (_layer != 0)
		{
			RemoveMixing(_animation, _transform);
			if (mixingTransforms.IsFilled())
			{
				// After this clip's mixing is removed, the newest remaining mixed clip is jumped
				// to its end.
				SetTime(mixingTransforms[0], path.GetComponent<UnityEngine.Animation>()[mixingTransforms[0]].length);
			}
		}
		if (resetAsCurrent)
		{
			current = _animation;
			SetTime(current, Length(current));
		}
		// An older override that finishes after a newer one has started leaves playback and
		// coroutine to the newer one.
		if (overrideId == overrideCount)
		{
			path.GetComponent<UnityEngine.Animation>().Play(current);
			coroutine = null;
		}
	}

	private void Update()
	{
		// While an override runs (coroutine not null), automatic cross-fading is held off.
		if (coroutine == null && !string.IsNullOrEmpty(current) && (previous != current || !IsPlaying(current)))
		{
			UpdateAnimation();
		}
	}

	public void UpdateAnimation()
	{
		// Syncing previous stops Update from cross-fading again next frame, unless the clip stops
		// playing.
		previous = current;
		path.GetComponent<UnityEngine.Animation>().CrossFade(current, blending);
		UpdateMixing();
	}
}
