/*
 * Serializable load settings for one audio entry, keyed by Id; Volume and Pitch default to 1, and
 * IsSoundEffect to true.
 */
using UnityEngine;
using System;

[Serializable]
public class AudioLoadInfo
{
	public string Id;
	public string AudioPath;
	public bool Loop;
	public float Volume = 1f;
	public float Pitch = 1f;
	public bool IsSoundEffect = true;

	public AudioLoadInfo(string id)
	{
		Id = id;
	}
}
