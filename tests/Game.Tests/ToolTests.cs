using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The dialog editor in its own scene (job 69), the deprecated dialog creator in its own (issue 26) and the trailer's frame capture in the game's (70).
/// </summary>
public class ToolTests : GameTest
{
	private string folder;
	private string savedFile;

	public override void Dispose()
	{
		base.Dispose();
		if (folder != null && Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
		if (savedFile != null && File.Exists(savedFile))
		{
			File.Delete(savedFile);
		}
	}

	[Fact]
	public void DialogEditor_StartsWithAFileAndEditsItThroughItsButtons()
	{
		DialogEditorScene.Build();

		Host.Step();
		DialogEditorManager editor = Manager<DialogEditorManager>.Instance;
		DialogEditorFile first = editor.SelectedDialogFile;
		Assert.NotNull(first);
		Assert.True(Manager<MenuManager>.Instance.Initialized);

		GUI.SetClick("Add line");
		Host.Step();
		Assert.Single(first.BaseDialog.Lines);
		Assert.Equal(DialogEditorLine.Types.Line, first.BaseDialog.Lines[0].Type);

		GUI.SetClick("New");
		Host.Step();
		Assert.NotSame(first, editor.SelectedDialogFile);
		Assert.Single(editor.OpenDialogFiles);
	}

	[Fact]
	public void DialogEditor_SavesTheIdAndTextTypedIntoALineInAFileTheGameLoads()
	{
		DialogEditorScene.Build();
		Host.Step();
		Frame("Add line");
		Frame("UNIQUE_ID=HELLO");
		Frame("=Hello there!");
		Frame("DialogID=Typed");
		Frame("Moose", "PigFemale", "ChitChat", "Introduction");
		// The game reads an NPC's dialogs from Data/Dialogs/<NPC>, named <NPC>_<dialog type>_<id>.
		savedFile = Path.Combine(Resources.RootPath, "Data", "Dialogs", "PigFemale", "PigFemale_Introduction_Typed.txt");
		FileBrowser.ChosenPath = Path.ChangeExtension(savedFile, null);
		Frame("Save");
		FileBrowser.ChosenPath = null;

		using (JsonDocument saved = JsonDocument.Parse(File.ReadAllText(savedFile)))
		{
			JsonElement file = saved.RootElement;
			Assert.Equal("Typed", file.GetProperty("Id").GetString());
			Assert.Equal((int)Dialog.DialogTypes.Introduction, file.GetProperty("DialogType").GetInt32());
			Assert.Equal((int)NPC.NPCType.PigFemale, file.GetProperty("NPCType").GetInt32());
			JsonElement line = Assert.Single(file.GetProperty("BaseDialog").EnumerateArray());
			Assert.Equal("HELLO", line.GetProperty("Id").GetString());
			Assert.Equal("Hello there!", line.GetProperty("Line").GetString());
			Assert.Equal((int)DialogEditorLine.Types.Line, line.GetProperty("Type").GetInt32());
		}

		Host.Reset();
		Assert.Equal(2, new DialogInformation(NPC.NPCType.PigFemale).DialogCount["Introduction"]);
		TextAsset asset = Resources.LoadAll("Data/Dialogs/PigFemale").OfType<TextAsset>().Single(a => a.name == "PigFemale_Introduction_Typed");
		DialogLine loaded = new DialogData("Typed", asset, string.Empty).Load();
		Assert.Equal("Hello there!", loaded.Text);
		Assert.Null(loaded.NextLine);
	}

	[Fact]
	public void DialogCreator_SavesTheDialogTypedIntoIt()
	{
		folder = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		DialogCreatorScene.Build();
		Host.Step();
		Frame("New");
		Frame("Add line");
		Frame("=Hello there!");
		Frame("DialogID=Greeting");
		FileBrowser.ChosenPath = Path.Combine(folder, "greeting");
		Frame("Save");
		FileBrowser.ChosenPath = null;

		Assert.Equal(
			"DialogSettings|NPC_TYPE=-1,DIALOG_ID=Greeting,DIALOG_TYPE=-1\n" +
			"DialogData|DIALOG#0=0/Hello there!/-2/-2\n",
			File.ReadAllText(Path.Combine(folder, "greeting.txt")));
	}

	/// <summary>
	/// Runs one frame for each input, given as on the tools' standard input: "shown=typed" types
	/// into the first field showing that text, anything else clicks the control with that label.
	/// </summary>
	private static void Frame(params string[] inputs)
	{
		foreach (string input in inputs)
		{
			int equals = input.IndexOf('=');
			if (equals >= 0)
			{
				GUI.SetTyping(input.Substring(0, equals), input.Substring(equals + 1));
			}
			else
			{
				GUI.SetClick(input);
			}
			Host.Step();
		}
	}

	[Fact]
	public void CaptureSequence_F12TogglesWritingEveryFrame()
	{
		BuildScene();
		Host.Step();
		string trailer = Path.Combine(Application.persistentDataPath, "Trailer");

		Input.SetKey(KeyCode.F12, true);
		Host.Step();
		Input.SetKey(KeyCode.F12, false);
		Host.Run(3);
		Input.SetKey(KeyCode.F12, true);
		Host.Step();
		Input.SetKey(KeyCode.F12, false);
		Host.Run(3);

		Assert.True(Directory.Exists(trailer));
		Assert.Equal(4, Application.Screenshots.Count);
		Assert.All(Application.Screenshots, s => Assert.Matches("^" + System.Text.RegularExpressions.Regex.Escape(trailer) + "/SequenceName_\\d{6}\\.png$", s));
		Assert.Equal(Application.Screenshots.Count, Application.Screenshots.Distinct().Count());
	}
}
