using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 8: pausing and resuming the game while in game, against the game's server stand-in.
/// </summary>
public class ConnectionUpkeepTests : GameTest
{
	[Fact]
	public void ResumeInGameReconnectsToTheServerAndKeepsTheMusicPlaying()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		ConnectionManager connection = Manager<ConnectionManager>.Instance;

		Host.SetApplicationPause(true);
		Assert.Equal(ConnectionManager.ConnectionTypes.Disconnected, connection.ConnectionType);

		Host.SetApplicationPause(false);
		Assert.True(Manager<AudioManager>.Instance.IsPlaying("Music2"));
		Assert.Equal(ProgressMessage.MessageTypes.Reconnecting, ((ProgressMessage)Manager<MenuManager>.Instance.Messages.Current).MessageType);
		RunUntil(() => connection.ConnectionType == ConnectionManager.ConnectionTypes.Connected, 3000);
		Assert.Equal(2, server.Requests.Count(r => r == "get_server_time"));
		Assert.Null(Manager<MenuManager>.Instance.Messages.Current);
	}
}
