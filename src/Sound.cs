using UnityEngine;

/// <summary>
/// A loaded clip with its playback settings; its volume reads as zero while the matching sound or
/// music option is off.
/// </summary>
public class Sound
{
	private AudioClip clip = null;
	private bool loop = false;
	private float originalVolume = 1.0f;
	private float volume = 1.0f;
	private float pitch = 1.0f;
	private bool isSoundEffect = true;

	public Sound(float _volume, float _pitch, bool _loop, bool _isSoundEffect, string _clipFilePath)
	{
		originalVolume = _volume;
		volume = _volume;
		pitch = _pitch;
		loop = _loop;
		isSoundEffect = _isSoundEffect;
		// Loads from a Resources folder; a failed load is logged and leaves Clip null instead of
		// throwing.
		clip = Resources.Load(_clipFilePath) as AudioClip;

		if (clip == null)
			Debug.LogError("Could not load sound: " + _clipFilePath);
	}

	/// <summary>
	/// Gets the audio clip
	/// </summary>
	public AudioClip Clip
	{
		get { return clip; }
	}

	/// <summary>
	/// The original volume that this sound is using
	/// </summary>
	public float OriginalVolume
	{
		get { return originalVolume; }
	}

	/// <summary>
	/// Gets or sets the audio volume
	/// </summary>
	public float Volume
	{
		// Effects follow the sound option and music the music option; the stored volume is kept so
		// re-enabling restores it.
		get { return (isSoundEffect && !Manager<DataManager>.Instance.Options.SoundEnabled || !isSoundEffect && !Manager<DataManager>.Instance.Options.MusicEnabled) ? 0f : volume; }
		set
		{
			volume = value;
		}
	}

	/// <summary>
	/// Gets the audio pitch
	/// </summary>
	public float Pitch
	{
		get { return pitch; }
	}

	/// <summary>
	/// Does this song loop when it is played? 
	/// </summary>
	public bool Loop
	{
		get { return loop; }
	}

	public bool IsSoundEffect
	{
		get { return isSoundEffect; }
	}
}
