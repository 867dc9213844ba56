using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each test starts on an empty scene, a fresh data folder, the game's clock not
/// synced with the server, Steam not running, nothing owned and no Facebook account.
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

	/// <summary>
	/// Starts the program with Steam running and the game owned (the test's own Steam hooks) and
	/// runs frames until the game has loaded and the splash offers to play.
	/// </summary>
	protected static void StartOwned()
	{
		SteamTestHooks.SetRunning(true);
		SteamTestHooks.SetOwned(true);
		BuildScene();
		RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME && LoadingBar.text != "Loading", 3000);
	}

	/// <summary>
	/// The splash's loading-bar label: LOADING, then START or CONTINUE.
	/// </summary>
	protected static UILabel LoadingBar
	{
		get { return Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition").GetComponentInChildren<LocalizedObject>(true).GetComponent<UILabel>(); }
	}

	/// <summary>
	/// Presses the splash's loading bar and runs frames until the game is ready to play.
	/// </summary>
	protected static void Play()
	{
		Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition").GetComponentInChildren<LoadingBarButton>(true).StartGame();
		RunUntil(() => Manager<GameManager>.Instance.GameIsReady, 3000);
	}

	/// <summary>
	/// Plays the intro: the guide introduces herself (the player picks the given answer to her
	/// question), then ends her quest; her closing words are read and the popups closed.
	/// </summary>
	protected static void PlayIntro(int answer = 1)
	{
		NPC guide = Manager<GameManager>.Instance.NPCs[NPC.NPCType.PigFemale];
		Talk(guide, answer);
		Talk(guide);
		RunThrough(() => !Manager<TutorialManager>.Instance.IntroTutorial, answer);
	}

	/// <summary>
	/// Talks to the NPC as its floater does, reading on and picking the given answer to each
	/// question, until the dialog ends.
	/// </summary>
	protected static void Talk(NPC npc, int answer = 0)
	{
		Manager<GameManager>.Instance.Player.InteractWithEntity(npc);
		RunUntil(() => DialogMenu.Enabled && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning);
		RunThrough(() => !DialogMenu.Enabled, answer);
	}

	/// <summary>
	/// Runs frames until the condition holds, reading on through any dialog (picking the given
	/// answer) and closing each popup that opens.
	/// </summary>
	protected static void RunThrough(Func<bool> condition, int answer = 0)
	{
		RunUntil(() =>
		{
			if (DialogMenu.Enabled && DialogMenu.Dialog.FirstLine != null && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
			{
				if (DialogMenu.Dialog.IsQuestion)
				{
					DialogMenu.SelectAnswer(answer);
				}
				else
				{
					DialogMenu.NextDialog();
				}
			}
			else if (Manager<MenuManager>.Instance.Popups.Current != null)
			{
				Manager<MenuManager>.Instance.Popups.Current.Close();
			}
			return condition();
		}, 3000);
	}

	/// <summary>
	/// Clicks the ground at the point, then runs frames until the player stands still again.
	/// </summary>
	protected static void Tap(Vector3 point)
	{
		Input.SetMousePosition(Game.CameraSystem.GameCamera.WorldToScreenPoint(point));
		Input.SetMouseButton(0, true);
		Host.Step();
		Input.SetMouseButton(0, false);
		Host.Step();
		RunUntil(() => !Player.IsMoving);
	}

	protected static GameManager Game
	{
		get { return Manager<GameManager>.Instance; }
	}

	protected static Player Player
	{
		get { return Game.Player; }
	}

	protected static MenuManager Menus
	{
		get { return Manager<MenuManager>.Instance; }
	}

	protected static DialogMenu DialogMenu
	{
		get { return (DialogMenu)Manager<MenuManager>.Instance.Get<Menu>("DialogMenu"); }
	}

	/// <summary>
	/// The game's static fields as the program's first start left them before its first frame.
	/// </summary>
	private static Dictionary<FieldInfo, object> firstValues;

	/// <summary>
	/// Builds the example's scene as a new start of the program finds it: the game's static fields
	/// hold their first values again (a process starts with them; the tests share one process).
	/// </summary>
	protected static void BuildScene()
	{
		StartScene.Build();
		if (firstValues == null)
		{
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (FieldInfo field in StaticFields())
			{
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(field.DeclaringType.TypeHandle);
				firstValues[field] = Copy(field.GetValue(null));
			}
			return;
		}
		foreach (KeyValuePair<FieldInfo, object> first in firstValues)
		{
			first.Key.SetValue(null, Copy(first.Value));
		}
		// The NPC templates are read from the scene's resource paths when GameResources starts.
		typeof(GameResources).GetField("npcs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ObjectResources<NPC>("Characters/NPCs", true));
	}

	/// <summary>
	/// The writable static fields of the game's classes and of the managers' generic bases.
	/// </summary>
	private static IEnumerable<FieldInfo> StaticFields()
	{
		HashSet<Type> types = new HashSet<Type>();
		foreach (Type type in typeof(GameManager).Assembly.GetTypes())
		{
			for (Type current = type; current != null && current.Assembly == typeof(GameManager).Assembly; current = current.BaseType)
			{
				if (!current.ContainsGenericParameters)
				{
					types.Add(current);
				}
			}
		}
		foreach (Type type in types)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					yield return field;
				}
			}
		}
	}

	/// <summary>
	/// A collection is copied, so the first values stay as they were.
	/// </summary>
	private static object Copy(object value)
	{
		if (value is Array)
		{
			return ((Array)value).Clone();
		}
		if (value is ICollection)
		{
			return Activator.CreateInstance(value.GetType(), value);
		}
		return value;
	}

	public virtual void Dispose()
	{
		Host.Reset();
		SteamTestHooks.Reset();
		FacebookTestHooks.Reset();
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
