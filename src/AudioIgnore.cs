/*
 * Adds the given audio ids to the AudioManager's shared AudioIgnoreList on construction and
 * removes them again on Dispose, so a using block scopes them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AudioIgnore : IDisposable
{
	private List<string> ignoreAudios = new List<string>();

	public AudioIgnore(params string[] audios)
	{
		ignoreAudios.AddRange(audios);
		Manager<AudioManager>.Instance.AudioIgnoreList.AddRange(ignoreAudios);
	}

	public void Dispose()
	{
		foreach (string ignoreAudio in ignoreAudios)
		{
			// List.Remove drops one matching entry, so the same id added by two live instances
			// stays listed until both are disposed.
			Manager<AudioManager>.Instance.AudioIgnoreList.Remove(ignoreAudio);
		}
	}
}
