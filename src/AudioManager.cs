/*
 * Pools a fixed set of AudioObject components and routes play, queue, delay, stop and mute
 * requests to them by sound id. Initialize builds the pool and then fills the Sounds table from
 * AudioLoadList, and every play path looks up a sound in that table. Each play entry point returns
 * early unless the game is in the INGAME state, and it drops ids found in AudioIgnoreList. Queued
 * playback reuses one cached pooled object, while delayed playback gathers ids per group and
 * starts one coroutine per group, which then hands the last id to PlayQueue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Manager<AudioManager>
{
	public int NumberOfAudioObjects = 11;
	public int MaximumPlayingSoundEffects = 2;
	public int MaximumSoundsInQueue = 3;

	public bool ButtonSoundsInDialogScreen;

    [SerializeField]
    private bool _debugMode;
	
	/// <summary>
	/// Ids in this list are dropped by Play and both PlayQueue overloads, and PlayQueue(string[])
	/// removes them from the array it is given.
	/// </summary>
	private readonly List<string> _audioIgnoreList = new List<string>();
	
	public List<AudioLoadInfo> AudioLoadList = new List<AudioLoadInfo>();

	private List<AudioObject> audioObjects = new List<AudioObject>();
	private Dictionary<string, Sound> sounds = new Dictionary<string, Sound>();
	private Dictionary<string, Coroutine> delayCoroutineGroupDictionary = new Dictionary<string, Coroutine>();
	private Dictionary<string, List<string>> delayPlayGroupDictionary = new Dictionary<string, List<string>>();

	/// <summary>
	/// Holds the most recent result of FindFreeAudioObject; Play and PlayQueue(string[]) overwrite
	/// it on each call.
	/// </summary>
	private AudioObject freeAudioObject;
	/// <summary>
	/// Looked up only while null, so once set, later PlayQueue(string) calls keep reusing the same
	/// object.
	/// </summary>
	private AudioObject freeQueuedAudioObject;

	/// <summary>
	/// One value shared by every delay group, so a PlayDelayed call for any group resets the
	/// remaining wait of every group's coroutine.
	/// </summary>
	private float delayToWait = 0f;

	public List<string> AudioIgnoreList { get { return _audioIgnoreList; } }
	public Dictionary<string, Sound> Sounds { get { return sounds; } }
    public bool DebugMode { get { return _debugMode; } set { _debugMode = value; } }

	public override void Initialize()
	{
		base.Initialize();
		// The pool is created before sounds load, so both exist before the first Play.
		CreateObjects();
		LoadSounds();
	}

	public void CreateObjects()
	{
		Transform audioObjectsContainer = new GameObject("AudioObjects").transform;

		for (int i = 0; i < NumberOfAudioObjects; i++)
		{
			AudioObject audioObject = new GameObject("Audio Source #" + i).AddComponent<AudioObject>();
			audioObject.Initialize();
			audioObject.transform.parent = audioObjectsContainer;
			audioObjects.Add(audioObject);
		}
	}

	/// <summary>
	/// When ids repeat, the first entry is kept and each later one only logs a warning.
	/// </summary>
	public void LoadSounds()
	{
		foreach (AudioLoadInfo audio in AudioLoadList)
		{
			if (!Sounds.ContainsKey(audio.Id))
			{
				Sounds.Add(audio.Id, new Sound(audio.Volume, audio.Pitch, audio.Loop, audio.IsSoundEffect, audio.AudioPath));
			}
			else
			{
				Debug.LogWarning("There are multiple audio ids with the name '" + audio.Id + "'.");
			}
		}
	}

	public void Play(string id, bool fadeIn = false, float pitch = 0.0f, bool forced = false)
	{
		if (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME)
		{
			return;
		}
		
		if (DebugMode)
		{
			Debug.Log("Play audio: " + id);
		}

		if (AudioIgnoreList.Contains(id))
		{
			if (DebugMode)
			{
				Debug.Log("Audio ignore: " + id);
			}

			return;
		}

		// Takes the first pooled object whose Free flag is set, in creation order.
		freeAudioObject = FindFreeAudioObject();

		if (freeAudioObject != null)
		{
			Sound sound;
			if (Sounds.TryGetValue(id, out sound))
			{
				freeAudioObject.Play(id, sound, fadeIn, pitch, forced);
			}
			else
			{
				Debug.Log("Could not find the audio with id: '" + id + "'");
			}
		}
		else
		{
			Debug.Log("Could not find a free audio source for sound id: " + id);
		}
	}

	public void PlayQueue(string id, bool fadeIn = false, bool forced = false)
	{
		if (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME)
		{
			return;
		}
		
		if (DebugMode)
		{
			Debug.Log("PlayQueue audio: " + id);
		}

		if (AudioIgnoreList.Contains(id))
		{
			if (DebugMode)
			{
				Debug.Log("Queue Audio ignore: " + id);
			}

			return;
		}

		// With no cached object, it claims one that is free, has an empty queue and is not already
		// queued; FindNewQueuedAudio marks that object as the queue object.
		if (freeQueuedAudioObject == null)
		{
			freeQueuedAudioObject = FindNewQueuedAudio();
		}

		// When the queue already holds MaximumSoundsInQueue ids, the new id is dropped without a
		// log.
		if (freeQueuedAudioObject != null && freeQueuedAudioObject.QueueCount < MaximumSoundsInQueue)
		{
			freeQueuedAudioObject.AddQueue(id, fadeIn, forced);
		}
	}

	public void PlayQueue(string[] queue, bool fadeIn = false, bool forced = false)
	{
		if (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME) return ;

		for (int i = 0; i < queue.Length; i++)
		{
			if (AudioIgnoreList.Contains(queue[i]))
			{
				// RemoveAt returns a new array, and i-- rechecks the same index, which now holds
				// the next id: with ["x","ign","y"], "ign" is removed at i=1, i becomes 0, and the
				// loop then checks "y" at i=1.
				queue = queue.RemoveAt(i);
				i--;
			}
		}

		if (queue.Length == 0) return ;
		
		freeAudioObject = FindFreeAudioObject();

		if (freeAudioObject != null)
		{
			freeAudioObject.PlayQueue(queue, fadeIn, forced);
		}
		else if (DebugMode)
		{
			Debug.Log("Could not find a free audio source");
		}
	}

	public void PlayDelayed(string id, float delay = 0)
	{
		PlayDelayed(id, id, delay);
	}

	public void PlayDelayed(string groupId, string id, float delay = 0)
	{
		if (Manager<GameManager>.Instance.CurrentGameState != GameManager.GameState.INGAME)
		{
			return;
		}
		
		if (DebugMode)
		{
			Debug.Log("PlayDelayed audio: " + id);
		}

		if (!delayPlayGroupDictionary.ContainsKey(groupId))
		{
			delayPlayGroupDictionary[groupId] = new List<string>()
			{
				id
			};
		}
		else
		{
			delayPlayGroupDictionary[groupId].Add(id);
		}

		// A delay of zero or less becomes one frame's deltaTime, so the group still waits at least
		// one frame.
		delayToWait = delay <= 0 ? Time.deltaTime : delay;

		// Only the first call for a group starts a coroutine; later calls just add ids and reset
		// the wait.
		if (!delayCoroutineGroupDictionary.ContainsKey(groupId))
		{
			delayCoroutineGroupDictionary[groupId] = StartCoroutine(PlayWithDelay(groupId));
		}
	}

	IEnumerator PlayWithDelay(string groupId)
	{
		while (delayToWait > 0)
		{
			yield return new WaitForSeconds(Time.deltaTime);

			delayToWait -= Time.deltaTime;
		}

		// Only the last id gathered for the group is played: "a" then "b" added within the wait
		// queues only "b".
		PlayQueue(delayPlayGroupDictionary[groupId].Last());

		delayPlayGroupDictionary[groupId].Clear();

		// Removing the entry lets the next PlayDelayed for this group start a new coroutine.
		delayCoroutineGroupDictionary.Remove(groupId);
	}

	public void Stop(string id, bool fadeOut)
	{
		// Stops every object that is playing this id, not only the first one.
		audioObjects.FindAll(a => a.IsPlaying && a.ID == id).ForEach(a => a.Stop(fadeOut));
	}

	public void Mute()
	{
		audioObjects.FindAll(a => a.IsPlaying).ForEach(a => a.Mute());
	}

	public void Unmute()
	{
		audioObjects.FindAll(a => a.IsPlaying).ForEach(a => a.Unmute());
	}

	public AudioObject GetAudioObject(string id)
	{
		return audioObjects.Find(a => a.ID == id);
	}

	public AudioSource GetAudioSource(string id)
	{
		return audioObjects.Find(a => a.ID == id).Source;
	}

	/// <summary>
	/// True when any pooled object carries this id; that object's IsPlaying flag is not checked.
	/// </summary>
	public bool IsPlaying(string id)
	{
		return GetAudioObject(id) != null;
	}

	public AudioObject FindFreeAudioObject()
	{
		return audioObjects.Find(a => a.Free);
	}

	public AudioObject FindNewQueuedAudio()
	{
		AudioObject aO = audioObjects.Find(a => a.Free && a.QueueCount == 0 && !a.Queued);

		if (aO != null)
		{
			aO.MarkSoundAsQueueObject();
		}

		return aO;
	}

	public int GetSoundEffectsPlaying()
	{
		int count = 0;

		foreach (AudioObject audioObject in audioObjects)
		{
			// Counts only objects that are playing and whose sound is flagged as a sound effect.
			if (audioObject.IsPlaying && audioObject.Sound.IsSoundEffect)
			{
				count++;
			}
		}

		return count;
	}

	public void IgnoreAudioByOneFrame(params string[] ids)
		{
		StartCoroutine(IgnoreAudioCoroutine(ids));
		}

		private IEnumerator IgnoreAudioCoroutine(params string[] ids)
		{
		// The AudioIgnore scope lasts across one yielded frame and is disposed when the coroutine
		// resumes.
		using (new AudioIgnore(ids))
			{
				yield return null;
			}
		}
}
