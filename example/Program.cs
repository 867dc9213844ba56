using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Starts the game as Unity would: loads the start scene and runs frames until the start-up path
/// settles at the splash, then says where it stopped; with "dialog-editor", runs the dialog editor
/// on standard input instead.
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
	/// Runs the dialog editor's scene: each line of standard input is the label of the control
	/// clicked in the next frame, and the line after "Load" or "Save" is the file the file browser
	/// answers (an empty line picks none). After each frame that changed something it prints the
	/// open files and the selected file's lines.
	/// </summary>
	private static void RunDialogEditor()
	{
		DialogEditorScene.Build();
		Host.Step();
		DialogEditorFile selected = null;
		string shown = null;
		string input = "Start";
		string label;
		do
		{
			DialogEditorManager editor = Manager<DialogEditorManager>.Instance;
			StringBuilder state = new StringBuilder();
			foreach (DialogEditorFile file in editor.OpenDialogFiles)
			{
				state.AppendFormat("  File {0}{1}\n", file.Id, file == editor.SelectedDialogFile ? " (selected)" : string.Empty);
			}
			foreach (DialogEditorLine line in editor.SelectedDialogFile.BaseDialog.Lines)
			{
				state.AppendFormat("    {0} {1}: \"{2}\"\n", line.Type, line.Id, line.LineFormatted);
			}
			if (state.ToString() != shown || editor.SelectedDialogFile != selected)
			{
				shown = state.ToString();
				selected = editor.SelectedDialogFile;
				Console.Write("{0}\n{1}", input, shown);
			}

			label = Console.ReadLine();
			if (label != null)
			{
				FileBrowser.ChosenPath = label == "Load" || label == "Save" ? Console.ReadLine() : null;
				input = FileBrowser.ChosenPath == null ? label : label + " " + FileBrowser.ChosenPath;
				GUI.SetClick(label);
				Host.Step();
			}
		}
		while (label != null);
	}
}
