// Stand-in for Steamworks.NET's SteamManager script: tells whether the Steam API is up, and pumps
// Steam's callbacks each frame while it is in the scene.
using Steamworks;
using UnityEngine;

/// <summary>
/// The scene's link to the Steam client.
/// </summary>
public class SteamManager : MonoBehaviour
{
	/// <summary>
	/// Whether the Steam API is initialized, which it is only while the Steam client runs.
	/// </summary>
	public static bool Initialized
	{
		get { return SteamAPI.Init(); }
	}

	private void Update()
	{
		SteamAPI.RunCallbacks();
	}
}
