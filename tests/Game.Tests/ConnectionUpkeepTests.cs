/*
 * Pauses in game, stops the server while paused and resumes, checking that the music keeps
 * playing, the connection comes back and no message is shown.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Pausing and resuming the game while in game, against the game's server stand-in.
/// </summary>
public class ConnectionUpkeepTests : GameTest
{
	[Fact]
	public void ResumeInGameWithTheServerStoppedKeepsTheMusicPlayingAndShowsNoMessage()
	{
		GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		ConnectionManager connection = Manager<ConnectionManager>.Instance;

		Host.SetApplicationPause(true);
		// Pausing disconnects at once, before the server is stopped.
		Assert.Equal(ConnectionManager.ConnectionTypes.Disconnected, connection.ConnectionType);
		server.Dispose();

		Host.SetApplicationPause(false);
		Assert.True(Manager<AudioManager>.Instance.IsPlaying("Music2"));
		RunUntil(() => connection.ConnectionType == ConnectionManager.ConnectionTypes.Connected, 3000);
		Assert.Null(Manager<MenuManager>.Instance.Messages.Current);
	}
}
