using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Audio (job 67), the debug cheats (job 68), the dialog editor (job 69) and the capture tool (job 70).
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
	public void AudioManager_BuildsItsSourcePoolAndLoadsEachSoundOnce()
	{
		UiTestScene.GameWithoutSaving();
		AudioManager audio = Manager<AudioManager>.Instance;
		audio.NumberOfAudioObjects = 3;
		audio.AudioLoadList.Add(new AudioLoadInfo("button") { AudioPath = "Sounds/button" });
		audio.AudioLoadList.Add(new AudioLoadInfo("music") { AudioPath = "Music/theme", IsSoundEffect = false, Loop = true, Volume = 0.5f });
		audio.AudioLoadList.Add(new AudioLoadInfo("button") { AudioPath = "Sounds/click" });

		audio.Initialize();

		Assert.Equal(3, GameObject.Find("AudioObjects").transform.childCount);
		Assert.NotNull(audio.FindFreeAudioObject().Source);
		Assert.Equal(2, audio.Sounds.Count);
		Assert.Equal("button", audio.Sounds["button"].Clip.name);
		Assert.Equal(0.5f, audio.Sounds["music"].Volume);
		Manager<DataManager>.Instance.Options.ToggleMusic();
		Assert.Equal(0f, audio.Sounds["music"].Volume);
		Assert.Equal(1f, audio.Sounds["button"].Volume);
	}

	[Fact]
	public void DebugCheats_AddCurrencyAndCompleteRunningTimers()
	{
		UiTestScene.GameWithoutSaving(typeof(ConnectionManager), typeof(DebugManager));
		UiTestScene.UI();
		Manager<GameManager>.Instance.Initialize();
		PlayerCurrency currency = new PlayerCurrency();
		currency.NewGame();
		StartScene.Set(Manager<DataManager>.Instance.PlayerData, "currency", currency);
		TimeEvent banking = Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, 3600, TimeEvent.TimeEventTypes.Banking);

		Manager<DebugManager>.Instance.AddCurrency(Currency.Types.Gems, 25);
		Manager<DebugManager>.Instance.CompleteTimers();

		Assert.Equal(25, currency.Gems.Amount);
		Assert.True(banking.Complete);
		Assert.Same(banking, Manager<GameManager>.Instance.BankSystem.TimeEvent);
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
		folder = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"), "Trailer");
		CaptureSequence capture = new GameObject("Capture").AddComponent<CaptureSequence>();
		capture.folder = folder;
		Host.Step();

		Input.SetKey(KeyCode.F12, true);
		Host.Step();
		Input.SetKey(KeyCode.F12, false);
		Host.Run(3);
		Input.SetKey(KeyCode.F12, true);
		Host.Step();
		Input.SetKey(KeyCode.F12, false);
		Host.Run(3);

		Assert.True(Directory.Exists(folder));
		Assert.Equal(4, Application.Screenshots.Count);
		Assert.All(Application.Screenshots, s => Assert.Matches("^" + System.Text.RegularExpressions.Regex.Escape(folder) + "/SequenceName_\\d{6}\\.png$", s));
		Assert.Equal(Application.Screenshots.Count, Application.Screenshots.Distinct().Count());
	}
}
