using System;
using System.Collections;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 5: the cloud save kept on Parse for a Facebook-linked player.
/// </summary>
public class CloudSaveTests : SaveDataTest
{
	private readonly string profileId = Guid.NewGuid().ToString("N");

	public CloudSaveTests()
	{
		Prime31.Json.useSimpleJson = true;
	}

	/// <summary>
	/// Facebook answers the login's user request, which registers the player on Parse; runs frames
	/// until the cloud save was looked up and the answer handled.
	/// </summary>
	private void LogIn()
	{
		ParseManager parse = Manager<ParseManager>.Instance;
		Manager<FacebookManager>.Instance.UpdateLoggedInUserCallBack(new FBResult("{\"id\":\"" + profileId + "\",\"name\":\"Ann Example\",\"email\":\"ann@example.com\"}"));
		RunUntil(() => parse.IsCloudDataDownloaded);
		for (int i = 0; i < 20; i++)
		{
			Host.Step();
			System.Threading.Thread.Sleep(1);
		}
	}

	private ParseObject Find(string className)
	{
		try
		{
			return new ParseQuery<ParseObject>(className).WhereContains("profileId", profileId).FirstAsync().Result;
		}
		catch (AggregateException)
		{
			return null;
		}
	}

	private void SaveCloud(string record)
	{
		ParseObject cloud = new ParseObject(HandleData.SAVE_ID);
		cloud.Add("profileId", profileId);
		cloud.Add("data", record);
		cloud.SaveAsync().Wait();
	}

	private static string WithDate(string record, int days)
	{
		Hashtable table = Prime31.Json.decode(record).ToHashtable();
		table["Date"] = DateTime.Parse(table.Get("Date")).AddDays(days).ToString();
		return Prime31.JsonExtensions.toJson(table);
	}

	[Fact]
	public void FirstLoginWithoutCloudSaveRegistersPlayerAndUploadsLocalSaveOnPause()
	{
		HandleData.SaveGame();
		EnterGame();

		LogIn();

		Assert.Equal("Ann Example", Find("Player")["name"]);
		Assert.Null(Find(HandleData.SAVE_ID));
		Host.SetApplicationPause(true);
		RunUntil(() => Find(HandleData.SAVE_ID) != null && !Manager<ParseManager>.Instance.DataChanged);
		Assert.Equal(PlayerPrefs.GetString(HandleData.SAVE_ID), Find(HandleData.SAVE_ID)["data"]);
	}

	[Fact]
	public void LoginAtStartAfterAnEarlierSyncKeepsTheNewerSave()
	{
		HandleData.SaveGame();
		string local = PlayerPrefs.GetString(HandleData.SAVE_ID);
		string newerCloud = WithDate(local, 1);
		SaveCloud(newerCloud);
		HandleData.SetInt(HandleData.SYNCED_ONCE_ID, 1);
		Manager<FacebookManager>.Instance.loginCalledFromInit = true;

		LogIn();

		Assert.Equal(newerCloud, PlayerPrefs.GetString(HandleData.SAVE_ID));
		string newerLocal = WithDate(local, 2);
		HandleData.SetString(HandleData.SAVE_ID, newerLocal);
		Manager<ParseManager>.Instance.DownloadCloudSave();
		RunUntil(() => (string)Find(HandleData.SAVE_ID)["data"] == newerLocal);
	}

	[Fact]
	public void LoginWithCloudSaveBeforeAnySyncLeavesTheChoiceToThePlayer()
	{
		HandleData.SaveGame();
		string local = PlayerPrefs.GetString(HandleData.SAVE_ID);
		string newerCloud = WithDate(local, 1);
		SaveCloud(newerCloud);
		Manager<FacebookManager>.Instance.loginCalledFromInit = true;

		LogIn();

		Assert.True(Manager<ParseManager>.Instance.NeedsManualSync());
		Assert.Equal(local, PlayerPrefs.GetString(HandleData.SAVE_ID));
		Assert.Equal(newerCloud, Find(HandleData.SAVE_ID)["data"]);
	}
}
