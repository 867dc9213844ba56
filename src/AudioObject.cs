using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays one Sound at a time on its own AudioSource, with an ID queue and volume fades.
/// </summary>
public class AudioObject : MonoBehaviour
{
	public enum FadeTypes
	{
		NONE,
		FADE_IN,
		FADE_OUT
	}

	[SerializeField] private float fadeTime = 0.4f;
	private string id = string.Empty;
	private List<string> queue = new List<string>();
	private List<bool> forceQueue = new List<bool>();
	private bool _queued = false;
	private Sound sound = null;
	private AudioSource source = null;

	public string ID
	{
		get { return id; }
	}

	public bool Queued
	{
		get { return _queued; }
	}

	/// <summary>
	/// Gets the amount of songs in the queue
	/// </summary>
	public int QueueCount
	{
		get { return queue.Count; }
	}

	public Sound Sound
	{
		get { return sound; }
	}

	/// <summary>
	/// The AudioSource that playes this AudioObject
	/// </summary>
	public AudioSource Source
	{
		get { return source; }
	}

	/// <summary>
	/// Returns true if the sound is free to playback
	/// </summary>
	public bool Free
	{
		// Also free once playback ends even if the Sound has not been cleared yet.
		get { return sound == null || !source.isPlaying; }
	}

	/// <summary>
	/// Is this source object is currently playing
	/// </summary>
	public bool IsPlaying
	{
		get { return source.isPlaying; }
	}

	/// <summary>
	/// Initialize the AudioObject
	/// </summary>
	public void Initialize()
	{
		source = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Play a sound/ song
	/// </summary>
	/// <param name="sound">The Sound object that should be played</param>
	/// <param name="fadeIn">Should we fade the sound in</param>
	public void Play(string _id, Sound _sound, bool _fadeIn, float pitch = 0f, bool forced = false)
	{
		// Update the current track id and Sound object
		id = _id;
		sound = _sound;
		source.name = "[Sound] " + id;

		// Update properties
		source.volume = sound.Volume;
		// A pitch of zero or below means "use the Sound's own pitch".
		source.pitch = (pitch > 0) ? pitch : sound.Pitch;
		source.loop = sound.Loop;
		source.clip = sound.Clip;

		// Check if this is a sound effect, and if we have more playing sounds than the defined max value
		if (!forced)
		{
			// The button click is suppressed while the dialog menu is open without a popup, unless
			// the manager allows it.
			if (!Manager<AudioManager>.Instance.ButtonSoundsInDialogScreen && !Manager<MenuManager>.Instance.PopupActive && Manager<MenuManager>.Instance.Get<Menu>("DialogMenu").Enabled)
			{
				switch (id)
				{
					case "button":
						return;
				}
			}

			// Quest sounds are dropped during the intro tutorial.
			if (Manager<TutorialManager>.Instance.IntroTutorial)
			{
				switch (id)
				{
					case "quest-update":
					case "quest-complete":
						if (Manager<AudioManager>.Instance.DebugMode)
							Debug.Log("IntroTutorial ignore sounds: " + _id);

						return;
				}
			}

			// The cap only applies to effects; unforced effects over the limit are dropped, not
			// queued.
			if (sound.IsSoundEffect && Manager<AudioManager>.Instance.GetSoundEffectsPlaying() >= Manager<AudioManager>.Instance.MaximumPlayingSoundEffects)
			{
				if (Manager<AudioManager>.Instance.DebugMode)
					Debug.Log("Already maximum sound played -> stop new sound: " + _id);

				return;
			}
		}

		// Start the fade in
		if (_fadeIn)
			StartCoroutine(Fade(FadeTypes.FADE_IN));

		// Start playing
		else
			source.Play();
	}

	/// <summary>
	/// Add a sound to the playing queue
	/// </summary>
	/// <param name="_id">The audio id</param>
	/// <param name="_fadeIn">Are we going to fade in the sound</param>
	/// <param name="forced">If the sound is forced, and should play everytime our Audio Option is disabled</param>
	public void AddQueue(string _id, bool _fadeIn, bool forced)
	{
		// Make sure that the current in playback sound isn't played again from the queue
		if (queue.Count > 0 && queue[0] == _id)
			return;

		queue.Add(_id);
		forceQueue.Add(forced);
	}

	/// <summary>
	/// Sets the current queue to a new queue
	/// </summary>
	/// <param name="_queue">All the sounds that should be played</param>
	/// <param name="_fadeIn">Are we going to fade in the sound</param>
	/// <param name="forced">If the sound is forced, and should play everytime our Audio Option is disabled</param>
	public void PlayQueue(string[] _queue, bool _fadeIn, bool forced)
	{
		queue.Clear();
		forceQueue.Clear();

		queue.AddRange(_queue);
		forceQueue.Add(forced);
	}

	private void Update()
	{
		if (!IsPlaying)
		{
			// Releases the finished clip before the queue is consulted.
			if (sound != null)
				Clear();

			// Check for queued sounds
			if (queue.IsFilled())
			{
				// Unknown IDs are still removed, so a bad entry cannot stall the queue; queued
				// sounds always play unforced and without fade.
				if (Manager<AudioManager>.Instance.Sounds.ContainsKey(queue[0]))
					Play(queue[0], Manager<AudioManager>.Instance.Sounds[queue[0]], false);

				queue.RemoveAt(0);
			}
		}
	}

	public void FadeIn(float start, float end)
	{
		StartCoroutine(Fade(FadeTypes.FADE_IN, start, end));
	}

	public void FadeOut(float start, float end)
	{
		StartCoroutine(Fade(FadeTypes.FADE_OUT, start, end));
	}

	/// <summary>
	/// Fade the AudioSource according to the defined Sound object
	/// </summary>
	/// <param name="fadeType">The AudioFadeType</param>
	public IEnumerator Fade(FadeTypes fadeType, float _start = 0f, float _end = 0f)
	{
		// Make sure that the FadeType and the Sound object is valid
		if (fadeType == FadeTypes.NONE || sound == null || sound != null && sound.Volume == 0f)
			yield break;

		// Initialize the fade values
		float start = (_start > 0) ? _start : (fadeType == FadeTypes.FADE_IN) ? 0.0f : source.volume;
		float end = (_end > 0) ? _end : (fadeType == FadeTypes.FADE_IN) ? sound.Volume : 0.0f;
		// Rate in volume units per second, e.g. fading in to 0.8 over 0.4 s gives 2 per second.
		float step = (fadeType == FadeTypes.FADE_IN ? end : start) / fadeTime;
		float fade = 0.0f;

		// Make sure source is playing, and the volume is at 0.0f if performing a fade in
		if (fadeType == FadeTypes.FADE_IN && !source.isPlaying)
		{
			source.Play();
			// Volume is zeroed after Play so the fade always starts from silence.
			source.volume = 0.0f;
		}

		// Perform the fade if the given sound is not muted
		if (sound.Volume > 0.0f)
		{
			while (fadeType == FadeTypes.FADE_IN ? source.volume < end : source.volume > end)
			{
				float lerpStep = step * Time.deltaTime;
				// fade is the lerp parameter; the loop ends once the volume passes end.
				fade += lerpStep;

				// Update the volume
				source.volume = Mathf.Lerp(start, end, fade);

				// Wait for next step
				yield return new WaitForSeconds(lerpStep);
			}
		}

		// Make sure we are at the default soruce.volume
		source.volume = end;

		// Stop and clear queue if we are performing a FadeOut and we are at the end value
		if (fadeType == FadeTypes.FADE_OUT && end == 0.0f)
		{
			queue.Clear();
			Stop(false);
		}
	}

	/// <summary>
	/// Stop this AudioObject Sound
	/// </summary>
	public void Stop(bool _fadeOut)
	{
		if (_fadeOut)
		{
			// Perform a fadeOut
			StartCoroutine(Fade(FadeTypes.FADE_OUT));
		}

		else
		{
			// Stop playback, and clear the current song
			source.Stop();
			Clear();

			// Clear the queue
			queue.Clear();
		}
	}

	public void Mute()
	{
		source.volume = 0.0f;
	}

	public void Unmute()
	{
		// Restores the option-aware volume, so muted options keep it at zero; throws if no Sound
		// is set.
		source.volume = sound.Volume;
	}

	/// <summary>
	/// Clear the current track id and Sound object
	/// </summary>
	public void Clear()
	{
		id = string.Empty;
		sound = null;
		source.clip = null;
	}

	public void MarkSoundAsQueueObject()
	{
		_queued = true;
	}
}
