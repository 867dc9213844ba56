using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 8: pausing and resuming the game while in game, against the game's server stand-in.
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
		using GameServer server = GameServer.Start();
		ConnectionManager connection = Manager<ConnectionManager>.Instance;
		connection.Initialize();
		connection.StartCoroutine(connection.GetServerTime());
		RunUntil(() => connection.IsConnected);
		EnterGame();
		TimeEvent banking = Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, 3600, TimeEvent.TimeEventTypes.Banking);

		Host.SetApplicationPause(true);
		Assert.Equal(ConnectionManager.ConnectionTypes.Disconnected, connection.ConnectionType);
		Assert.False(audio.IsPlaying("Music2"));

		Host.SetApplicationPause(false);
		Assert.True(audio.IsPlaying("Music2"));
		Assert.Equal(ProgressMessage.MessageTypes.Reconnecting, ((ProgressMessage)Manager<MenuManager>.Instance.Messages.Current).MessageType);
		RunUntil(() => connection.ConnectionType == ConnectionManager.ConnectionTypes.Connected, 3000);
		Assert.Equal(new[] { "get_server_time", "get_server_time" }, server.Requests);
		// The time event's elapsed time was rebased on the game clock at the reconnect.
		Assert.Equal(Time.realtimeSinceStartup, typeof(TimeEvent).GetField("initTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(banking));
	}
}
