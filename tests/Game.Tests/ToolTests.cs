using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dialog editor in its own scene (job 69) and the trailer's frame capture in the game's (70).
/// </summary>
public class ToolTests : GameTest
{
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
		Assert.NotSame(first, editor.SelectedDialogFile);
		Assert.Single(editor.OpenDialogFiles);
	}

	[Fact]
	public void DialogEditor_SaveAndLoadButtonsGoThroughTheFileBrowser()
	{
		folder = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		DialogEditorScene.Build();
		Host.Step();
		DialogEditorFile file = Manager<DialogEditorManager>.Instance.SelectedDialogFile;
		file.Id = "PigFemale_Hello";
		file.BaseDialog.InsertLine(0, DialogEditorLine.Types.Line);
		file.BaseDialog.Lines[0].Line = "Hello there!";

		FileBrowser.ChosenPath = Path.Combine(folder, "hello");
		GUI.SetClick("Save");
		Host.Step();
		FileBrowser.ChosenPath = Path.Combine(folder, "hello.txt");
		GUI.SetClick("Load");
		Host.Step();
		FileBrowser.ChosenPath = null;

		DialogEditorFile opened = Manager<DialogEditorManager>.Instance.SelectedDialogFile;
		Assert.NotSame(file, opened);
		Assert.Equal("PigFemale_Hello", opened.Id);
		Assert.Equal("Hello there!", opened.BaseDialog.Lines[0].Line);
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
