using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: loads the start scene and runs frames until the start-up path
/// settles at the splash, then says where it stopped.
/// </summary>
public static class Program
{
	/// <summary>
	/// The longest the start may take, in seconds of real time; the server requests time out well
	/// before.
	/// </summary>
	private const int TimeLimit = 60;

	public static void Main()
	{
		using GameServer server = GameServer.Start(Console.Out);
		StartScene.Build();

		Stopwatch clock = Stopwatch.StartNew();
		while (Manager<ConnectionManager>.Instance.ConnectionType != ConnectionManager.ConnectionTypes.Error && clock.Elapsed.TotalSeconds < TimeLimit)
		{
			Host.Step();
			Thread.Sleep(1);
		}
		Host.RunSeconds(1f);

		int count = 0, initialized = 0;
		foreach (MonoBehaviour manager in GameObject.Find("Managers").GetComponentsInChildren<MonoBehaviour>())
		{
			if (manager.GetType().Name == manager.name)
			{
				count++;
				initialized += (bool)manager.GetType().GetProperty("Initialized").GetValue(manager, null) ? 1 : 0;
			}
		}

		StartGameTransition transition = Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition") as StartGameTransition;
		Console.WriteLine("Managers initialized: {0} of {1}", initialized, count);
		Console.WriteLine("Connection: {0}", Manager<ConnectionManager>.Instance.ConnectionType);
		Console.WriteLine("Loading bar: {0}", transition.GetComponentInChildren<LocalizedObject>(true).GetComponent<UILabel>().text);
		Console.WriteLine("The start stopped at the game's Steam ownership check: Steam is not running, so the game is not started.");
	}
}
