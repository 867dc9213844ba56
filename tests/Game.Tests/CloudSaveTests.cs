/*
 * Checks the save kept in the Parse class named by HandleData.SAVE_ID for a player logged in
 * through Facebook. The first login creates a Player row, and pausing uploads the local save. A
 * machine with no local data and the same login is then offered the cloud save and can continue
 * it. Find looks rows up by profileId and turns a failed query into null, so tests can poll until
 * a row appears.
 */
using System;
using Parse;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The save kept on Parse for a player logged in with Facebook.
/// </summary>
public class CloudSaveTests : FacebookTest
{
	private ParseObject Find(string className, string profileId = null)
	{
		try
		{
			// FirstAsync fails when no row matches; Result wraps that failure in an
			// AggregateException, which becomes null here.
			return new ParseQuery<ParseObject>(className).WhereEqualTo("profileId", profileId ?? this.profileId).FirstAsync().Result;
		}
		catch (AggregateException)
		{
			return null;
		}
	}

	[Fact]
	public void TheFirstLoginRegistersThePlayerAndPausingUploadsTheSave()
	{
		// Another player, whose id holds this one's, has a cloud save of their own.
		ParseObject other = new ParseObject(HandleData.SAVE_ID);
		// WhereEqualTo matches exactly, so this row is never returned for this player and must
		// survive the upload, as the last assertion checks.
		other.Add("profileId", "9" + this.profileId);
		other.Add("data", "other");
		other.SaveAsync();
		StartAndLogIn();
		PlayIntro();

		Assert.Equal("Ann Example", Find("Player")["name"]);
		Assert.Null(Find(HandleData.SAVE_ID));
		Host.SetApplicationPause(true);
		// Waits for both the row and DataChanged clearing, so the data compared next is the
		// finished upload.
		RunUntil(() => Find(HandleData.SAVE_ID) != null && !Manager<ParseManager>.Instance.DataChanged);
		Assert.Equal(PlayerPrefs.GetString(HandleData.SAVE_ID), Find(HandleData.SAVE_ID)["data"]);
		Assert.Equal("other", Find(HandleData.SAVE_ID, "9" + this.profileId)["data"]);
	}

	[Fact]
	public void ANewComputerChoosesTheCloudSaveAndContinuesIt()
	{
		StartAndLogIn();
		PlayIntro();
		Host.SetApplicationPause(true);
		RunUntil(() => Find(HandleData.SAVE_ID) != null);
		string cloud = (string)Find(HandleData.SAVE_ID)["data"];
		// Resetting the hooks, PlayerPrefs and host leaves no local save behind, so the cloud save
		// is the only one offered.
		SteamTestHooks.Reset();
		FacebookTestHooks.Reset();
		PlayerPrefs.DeleteAll();
		Host.Reset();
		StartAndLogIn();

		RunUntil(() => Manager<MenuManager>.Instance.Popups.Current is ChooseSaveGamePopup);
		ChooseSaveGamePopup popup = (ChooseSaveGamePopup)Manager<MenuManager>.Instance.Popups.Current;
		Transform cloudButton = popup.transform.Find("Anchor_Top/PopupPanel/Content/FacebookSaveButton");
		Assert.Equal("Level 2", cloudButton.Find("LevelLabel").GetComponent<UILabel>().text);
		popup.SelectSaveGame(cloudButton.GetComponent<SelectSaveGameButton>());
		// Choosing the cloud button copies its data into PlayerPrefs and asks for a restart.
		RunUntil(() => PlayerPrefs.GetString(HandleData.SAVE_ID) == cloud);

		Assert.Equal(ProgressMessage.MessageTypes.RestartGame, ((ProgressMessage)Manager<MenuManager>.Instance.Messages.Current).MessageType);
		SaveDataTests.Restart();
		SaveDataTests.Pick(0);
		Assert.Equal("Continue", LoadingBar.text);
	}
}
