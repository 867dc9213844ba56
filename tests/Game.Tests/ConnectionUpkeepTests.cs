using UnityEngine;
using Xunit;

/// <summary>
/// Job 8: pausing and resuming the game while in game. The game's server cannot be reached here,
/// so the server time request fails.
/// </summary>
public class ConnectionUpkeepTests : SaveDataTest
{
	[Fact]
	public void ResumeInGameReconnectsToTheServerAndRestartsMusic()
	{
		AudioManager audio = Manager<AudioManager>.Instance;
		audio.AudioLoadList.Add(new AudioLoadInfo("Music2") { AudioPath = "Music/Music2", Loop = true, IsSoundEffect = false });
		audio.ButtonSoundsInDialogScreen = true;
		audio.Initialize();
		ConnectionManager connection = Manager<ConnectionManager>.Instance;
		connection.Initialize();
		connection.ConnectionType = ConnectionManager.ConnectionTypes.Connected;
		EnterGame();

		Host.SetApplicationPause(true);
		Assert.Equal(ConnectionManager.ConnectionTypes.Disconnected, connection.ConnectionType);
		Assert.False(audio.IsPlaying("Music2"));

		Host.SetApplicationPause(false);
		Assert.True(audio.IsPlaying("Music2"));
		Assert.Equal(ProgressMessage.MessageTypes.Reconnecting, ((ProgressMessage)Manager<MenuManager>.Instance.Messages.Current).MessageType);
		RunUntil(() => connection.ConnectionType == ConnectionManager.ConnectionTypes.Connected, 3000);
	}
}
