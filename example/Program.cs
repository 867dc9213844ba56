using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: loads the start scene and runs frames until the start-up path
/// settles at the splash, then says where it stopped; with "dialog-editor" or "dialog-creator", runs
/// the dialog editor or the deprecated dialog creator on standard input instead.
/// </summary>
public static class Program
{
	/// <summary>
	/// The longest the start may take, in seconds of real time; the server requests time out well
	/// before.
	/// </summary>
	private const int TimeLimit = 60;

	public static void Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "dialog-editor")
		{
			RunDialogEditor();
			return;
		}
		if (args.Length > 0 && args[0] == "dialog-creator")
		{
			RunDialogCreator();
			return;
		}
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

	/// <summary>
	/// Runs the dialog editor's scene on standard input (RunTool); the state printed is the open
	/// files (id, dialog type and NPC) and the selected file's lines (type, id, text).
	/// </summary>
	private static void RunDialogEditor()
	{
		DialogEditorScene.Build();
		RunTool(
			() =>
			{
				DialogEditorManager editor = Manager<DialogEditorManager>.Instance;
				StringBuilder state = new StringBuilder();
				foreach (DialogEditorFile file in editor.OpenDialogFiles)
				{
					state.AppendFormat("  File {0}, {1} of {2}{3}\n", file.Id, file.DialogType, file.NPCType, file == editor.SelectedDialogFile ? " (selected)" : string.Empty);
				}
				foreach (DialogEditorLine line in editor.SelectedDialogFile.BaseDialog.Lines)
				{
					state.AppendFormat("    {0} {1}: \"{2}\"\n", line.Type, line.Id, line.LineFormatted);
				}
				return state.ToString();
			},
			() => Manager<DialogEditorManager>.Instance.SelectedDialogFile);
	}

	/// <summary>
	/// Runs the deprecated dialog creator's scene on standard input (RunTool); the state printed is
	/// the dialog's id and its first conversation's lines (type, id, text), read from the creator's
	/// private fields, as the creator shows them in its text fields.
	/// </summary>
	private static void RunDialogCreator()
	{
		DialogCreatorScene.Build();
		DialogCreator creator = GameObject.Find("Main Camera").GetComponent<DialogCreator>();
		BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
		FieldInfo dialogId = typeof(DialogCreator).GetField("dialogID", field);
		FieldInfo dialogEntries = typeof(DialogCreator).GetField("dialogEntries", field);
		RunTool(
			() =>
			{
				StringBuilder state = new StringBuilder();
				state.AppendFormat("  Dialog {0}\n", dialogId.GetValue(creator));
				DialogEntry entry = ((List<DialogEntry>)dialogEntries.GetValue(creator))[0];
				for (int i = 0; i < entry.DialogLines.Count; i++)
				{
					state.AppendFormat("    {0} {1}: \"{2}\"\n", entry.DialogTypes[i], entry.LineIDs[i], entry.DialogLines[i]);
				}
				return state.ToString();
			},
			() => ((List<DialogEntry>)dialogEntries.GetValue(creator))[0]);
	}

	/// <summary>
	/// Runs an IMGUI tool's scene on standard input, one frame a line. A line "shown=typed" types
	/// into the first text field showing that text (an empty shown text picks the first empty
	/// field; GUI.SetTyping); any other line is the label of the control clicked (GUI.SetClick), and
	/// the line after "Load" or "Save" is the file the file browser answers (an empty line picks
	/// none). After each frame that changed the state, or the object it is read from, it prints the
	/// input and the state.
	/// </summary>
	private static void RunTool(Func<string> readState, Func<object> readSelected)
	{
		Host.Step();
		object selected = null;
		string shown = null;
		string input = "Start";
		string line;
		do
		{
			string state = readState();
			if (state != shown || readSelected() != selected)
			{
				shown = state;
				selected = readSelected();
				Console.Write("{0}\n{1}", input, shown);
			}

			line = Console.ReadLine();
			if (line != null)
			{
				int equals = line.IndexOf('=');
				if (equals >= 0)
				{
					FileBrowser.ChosenPath = null;
					input = line;
					GUI.SetTyping(line.Substring(0, equals), line.Substring(equals + 1));
				}
				else
				{
					FileBrowser.ChosenPath = line == "Load" || line == "Save" ? Console.ReadLine() : null;
					input = FileBrowser.ChosenPath == null ? line : line + " " + FileBrowser.ChosenPath;
					GUI.SetClick(line);
				}
				Host.Step();
			}
		}
		while (line != null);
	}
}
