using System;
using System.IO;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts on an empty scene, a fresh data folder, the game's clock not
/// synced with the server, Steam not running and nothing owned.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// The server time the game's clock was synced to (TimeData keeps it without a getter).
	/// </summary>
	protected static readonly FieldInfo serverTime = typeof(TimeData).GetField("serverTime", BindingFlags.NonPublic | BindingFlags.Static);

	protected GameTest()
	{
		string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		Host.Reset();
		SteamTestHooks.Reset();
		PlayerPrefs.DeleteAll();
		serverTime.SetValue(null, DateTime.MinValue);
	}

	public virtual void Dispose()
	{
		Host.Reset();
		SteamTestHooks.Reset();
	}

	/// <summary>
	/// Runs frames until the condition holds, letting real time pass for web requests; fails after
	/// the given number of frames.
	/// </summary>
	protected static void RunUntil(Func<bool> condition, int frames = 900)
	{
		for (int i = 0; i < frames && !condition(); i++)
		{
			Host.Step();
			System.Threading.Thread.Sleep(1);
		}
		Assert.True(condition(), "condition not reached");
	}
}
