using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// The start: the example's scene and the game's server stand-in run up to the game's Steam ownership
/// check, and past it only when a test makes Steam report the game as owned.
/// </summary>
public class StartTests : GameTest
{
	private readonly GameServer server = GameServer.Start();

	public override void Dispose()
	{
		this.server.Dispose();
		base.Dispose();
	}

	private static StartGameTransition Transition
	{
		get { return Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition") as StartGameTransition; }
	}

	private static ConnectionManager.ConnectionTypes ConnectionType
	{
		get { return Manager<ConnectionManager>.Instance.ConnectionType; }
	}

	[Fact]
	public void WithoutSteamTheStartEndsAtTheOwnershipCheck()
	{
		StartScene.Build();

		RunUntil(() => ConnectionType == ConnectionManager.ConnectionTypes.Error);
		LocalizedObject label = Transition.GetComponentInChildren<LocalizedObject>(true);
		string error = label.LocalizationFile.Objects["CONNECTION_ERROR"];
		RunUntil(() => label.GetComponent<UILabel>().text == error);

		Assert.Equal("Connection error", error);
		Assert.Equal(TimeData.UnixTimeStampToDateTime(this.server.UnixTime), serverTime.GetValue(null));
		Assert.NotEqual(GameManager.GameState.LOADING, Manager<GameManager>.Instance.CurrentGameState);
	}

	[Fact]
	public void OwnedWithoutSaveTheStartGoesIntoLoading()
	{
		SteamTestHooks.SetRunning(true);
		SteamTestHooks.SetOwned(true);
		StartScene.Build();

		RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.LOADING, 3000);

		Assert.Equal(ConnectionManager.ConnectionTypes.Connected, ConnectionType);
		Assert.Null(Manager<MenuManager>.Instance.Popups.Current);
	}

	[Fact]
	public void OwnedWithASaveTheStartOffersTheSaveGames()
	{
		SteamTestHooks.SetRunning(true);
		SteamTestHooks.SetOwned(true);
		HandleData.SetString(HandleData.ActiveSaveId, "{\"Date\":\"2016-05-01\"}");
		StartScene.Build();

		RunUntil(() => Manager<MenuManager>.Instance.Initialized && Manager<MenuManager>.Instance.Popups.Current is SaveGamePopup, 3000);
		Host.Run(30);

		Assert.IsType<SaveGamePopup>(Manager<MenuManager>.Instance.Popups.Current);
		Assert.NotEqual(GameManager.GameState.LOADING, Manager<GameManager>.Instance.CurrentGameState);
		Assert.Equal("2016-05-01", Manager<MenuManager>.Instance.Popups.Current.GetComponentInChildren<SaveFileField>(true).GetComponentInChildren<UILabel>(true).text);
	}
}
