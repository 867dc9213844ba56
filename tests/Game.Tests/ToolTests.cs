/*
 * Drives the dialog editor and the dialog creator through simulated GUI frames, and the game's
 * frame capture through simulated keys, then checks what each one wrote. The editor and creator
 * tests feed clicks and typing through Frame, one frame per input. They choose save and load paths
 * by setting FileBrowser.ChosenPath before the frame that clicks Save or Load. Files a test saves
 * go into the folder it creates, which Dispose deletes after the base cleanup.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The dialog editor in its own scene, the deprecated dialog creator in its own and the trailer's frame capture in the game's.
/// </summary>
public class ToolTests : GameTest
{
	/// <summary>
	/// Set only by tests that save files; it stays null otherwise, and then Dispose deletes
	/// nothing.
	/// </summary>
	private string folder;

	public override void Dispose()
	{
		base.Dispose();
		if (folder != null && Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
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
		// After New, the selection moves to a fresh file and only one file is listed as open, so
		// the new file replaced the first.
		Assert.NotSame(first, editor.SelectedDialogFile);
		DialogEditorFile second = Assert.Single(editor.OpenDialogFiles);

		// A file browser closed without a choice answers an empty path; the open file stays.
		Object.FindObjectOfType<DialogEditor>().OpenFile(string.Empty);
		Assert.Same(second, editor.SelectedDialogFile);
		Assert.Single(editor.OpenDialogFiles);
	}

	[Fact]
	public void DialogEditor_SavesTheIdAndTextTypedIntoALine()
	{
		folder = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		DialogEditorScene.Build();
		Host.Step();
		Frame("Add line");
		Frame("UNIQUE_ID=HELLO");
		Frame("=Hello there!");
		Frame("DialogID=Typed");
		// Four clicks, one frame each; the NPC and dialog types read back from the saved file
		// below come from these choices.
		Frame("Moose", "PigFemale", "ChitChat", "Introduction");
		string savedFile = Path.Combine(folder, "PigFemale_Introduction_Typed.txt");
		// The path is given without an extension, yet the file read next is the .txt one, so Save
		// adds the extension.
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

		// Load gets the full path with its extension and must read back the typed line.
		FileBrowser.ChosenPath = savedFile;
		Frame("Load");
		FileBrowser.ChosenPath = null;
		Assert.Equal("Hello there!", Manager<DialogEditorManager>.Instance.SelectedDialogFile.BaseDialog.Lines[0].Line);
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

		// The creator writes its own pipe-separated text rather than JSON, and Save adds .txt to
		// the chosen path; the whole text must match exactly.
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
			// Only the first '=' splits the input, so typed text may itself contain '='; "=Hello
			// there!" types into a field showing empty text.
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
		// Four captures are expected from the frames run around the two F12 presses; the Distinct
		// check means no two frames wrote the same file name.
		Assert.Equal(4, Application.Screenshots.Count);
		// Escape makes the folder path match literally; each name is SequenceName_ followed by six
		// digits.
		Assert.All(Application.Screenshots, s => Assert.Matches("^" + System.Text.RegularExpressions.Regex.Escape(trailer) + "/SequenceName_\\d{6}\\.png$", s));
		Assert.Equal(Application.Screenshots.Count, Application.Screenshots.Distinct().Count());
	}
}
