/*
 * Moves the test server's clock to a holiday moment. It then checks that starting the game picks
 * the holiday splash texture and the winter hole materials.
 */
using System;
using Xunit;

/// <summary>
/// Theme events and seasons: the holiday and season running on the server's date.
/// </summary>
public class ThemeEventTests : GameTest
{
	private readonly GameServer server = GameServer.Start();

	public override void Dispose()
	{
		this.server.Dispose();
		base.Dispose();
	}

	[Fact]
	public void OnChristmasTheSplashIsTheHolidaysAndHolesAreTheWintersOwn()
	{
		// Ahead is the gap between that moment and now, so the server's time reads as the holiday.
		// It is set before StartOwned, so the game starts already seeing it.
		this.server.Ahead = new DateTimeOffset(2014, 12, 24, 12, 0, 0, TimeSpan.Zero) - DateTimeOffset.UtcNow;

		StartOwned();

		Assert.Equal("SplashChristmas", Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition").transform.Find("Anchor_Center/Splash/Background").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal("shovel_hole_winter", GameResources.Materials["OPEN_HOLE"].name);
		Assert.Equal("shovel_pile", GameResources.Materials["CLOSED_HOLE"].name);
	}
}
