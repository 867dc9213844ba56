using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Theme events and seasons (job 63) and the start-of-game messages that follow their dates (job 64).
/// </summary>
public class ThemeEventTests : GameTest
{
	public override void Dispose()
	{
		base.Dispose();
		UiTestScene.RemoveFiles();
	}

	/// <summary>
	/// A ThemeEventContent asset replacing the texture named id by a blank texture named replacement.
	/// </summary>
	private static string Content(string id, string replacement)
	{
		return "{\"type\":\"ThemeEventContent\",\"fields\":{\"themeEventDataList\":{\"list\":[{\"type\":\"Texture\",\"objectsList\":{\"list\":[{\"id\":\"" + id + "\",\"themeObject\":{\"asset\":\"Textures/" + replacement + "\"}}]}}]}}}";
	}

	private static ThemeEvent Holiday(ItemInformationData.Themes theme, int startDays, int endDays)
	{
		ThemeEvent holiday = new ThemeEvent(theme) { Type = ThemeEvent.Types.Holiday };
		UiTestScene.SetDate(holiday.StartDate, startDays);
		UiTestScene.SetDate(holiday.EndDate, endDays);
		return holiday;
	}

	private static SeasonEvent Season(SeasonEvent.Seasons name, int startDays, int endDays)
	{
		SeasonEvent season = new SeasonEvent(name);
		UiTestScene.SetDate(season.StartDate, startDays);
		UiTestScene.SetDate(season.EndDate, endDays);
		return season;
	}

	private static ThemeEventManager ThemeEvents()
	{
		UiTestScene.Managers(typeof(ThemeEventManager));
		ThemeEventManager manager = Manager<ThemeEventManager>.Instance;
		manager.Initialize();
		return manager;
	}

	[Fact]
	public void ThemedAssets_ComeFromTheHolidayAndSeasonRunningToday()
	{
		UiTestScene.WriteResource("Data/ThemeEvents/Christmas.asset.json", Content("Splash", "ChristmasSplash"));
		UiTestScene.WriteResource("Data/ThemeEvents/Easter.asset.json", Content("Splash", "EasterSplash"));
		UiTestScene.WriteResource("Data/SeasonEvents/Winter.asset.json", Content("Hole", "WinterHole"));
		UiTestScene.WriteResource("Data/SeasonEvents/Spring.asset.json", Content("Hole", "SpringHole"));
		ThemeEventManager manager = ThemeEvents();
		manager.Events.Add(Holiday(ItemInformationData.Themes.Easter, -30, -10));
		manager.Events.Add(Holiday(ItemInformationData.Themes.Christmas, -1, 1));
		manager.Seasons.Add(Season(SeasonEvent.Seasons.Spring, 5, 60));
		manager.Seasons.Add(Season(SeasonEvent.Seasons.Winter, -20, 20));

		Texture splash = manager.GetTexture(new Texture2D(1, 1) { name = "Splash" });
		Texture hole = manager.GetTexture(new Texture2D(1, 1) { name = "Hole" });
		Texture2D plain = new Texture2D(1, 1) { name = "Loading" };

		Assert.Equal("ChristmasSplash", splash.name);
		Assert.Equal("WinterHole", hole.name);
		Assert.Same(plain, manager.GetTexture(plain));
	}

	[Fact]
	public void SeasonAsset_ReplacesTheHolidayOneUnlessTheHolidayOverridesSeasons()
	{
		UiTestScene.WriteResource("Data/ThemeEvents/Christmas.asset.json", Content("Splash", "ChristmasSplash"));
		UiTestScene.WriteResource("Data/SeasonEvents/Winter.asset.json", Content("Splash", "WinterSplash"));
		ThemeEventManager manager = ThemeEvents();
		ThemeEvent christmas = Holiday(ItemInformationData.Themes.Christmas, -1, 1);
		manager.Events.Add(christmas);
		manager.Seasons.Add(Season(SeasonEvent.Seasons.Winter, -20, 20));
		Texture2D splash = new Texture2D(1, 1) { name = "Splash" };

		Assert.Equal("WinterSplash", manager.GetTexture(splash).name);
		christmas.OverrideSeason = true;
		Assert.Equal("ChristmasSplash", manager.GetTexture(splash).name);
	}

	[Fact]
	public void UnlockedTheme_IsActiveSavedAndUnlockedAgainOnLoad()
	{
		UiTestScene.Managers(typeof(ThemeEventManager), typeof(StoreManager), typeof(GameManager), typeof(ResourceManager));
		Manager<GameManager>.Instance.Initialize();
		ItemResources items = new ItemResources("Items");
		Manager<GameManager>.Instance.ItemSystem.Initialize(items);
		items.ThemeObjects.Add(ItemInformationData.Themes.Christmas, new List<ItemResourceData>());
		Manager<StoreManager>.Instance.Catalogue.Content.Add(new CatalogueContent { Id = "ThemeStorefront" });
		Manager<StoreManager>.Instance.Outfits.Content.Add(new CatalogueContent { Id = "ThemeStorefront" });
		ThemeEventManager manager = ThemeEvents();
		ThemeEvent christmas = new ThemeEvent(ItemInformationData.Themes.Christmas) { IsUnlocked = false, IsUnlockable = true };
		manager.Events.Add(christmas);
		manager.Events.Add(new ThemeEvent(ItemInformationData.Themes.Easter) { IsUnlocked = false, IsUnlockable = true });

		manager.UnlockTheme(ItemInformationData.Themes.Christmas);
		Hashtable save = new Hashtable();
		manager.GetData(save);

		Assert.True(christmas.IsActiveSet);
		Assert.False(christmas.IsUnlockable);
		ThemeEvent loaded = new ThemeEvent(ItemInformationData.Themes.Christmas) { IsUnlocked = false };
		ThemeEvent easter = new ThemeEvent(ItemInformationData.Themes.Easter) { IsUnlocked = false };
		manager.Events.Clear();
		manager.Events.AddRange(new[] { loaded, easter });
		manager.SetData(save["ThemeEventManager"] as Hashtable);
		Assert.True(loaded.Unlocked);
		Assert.False(easter.Unlocked);
	}

	[Fact]
	public void Halloween_IsHeldBackInTheFirstSession()
	{
		ThemeEvent christmas = Holiday(ItemInformationData.Themes.Christmas, -1, 1);
		ThemeEvent halloween = Holiday(ItemInformationData.Themes.Halloween, -1, 1);

		Assert.True(HandleData.FirstSession);
		Assert.True(christmas.IsActiveHoliday);
		Assert.False(halloween.IsActiveHoliday);
	}
}

/// <summary>
/// Start-of-game messages (job 64): which are shown, in which order, and that a read one stays read.
/// </summary>
public class StartOfGameMessageTests : GameTest
{
	private static StartOfGameMessage Message(string id, StartOfGameMessage.AvailabilityTypes availability, int startDays = 0, int endDays = 0)
	{
		StartOfGameMessage message = new StartOfGameMessage { ID = id, AvailabilityType = availability };
		UiTestScene.SetDate(message.StartDate, startDays);
		UiTestScene.SetDate(message.EndDate, endDays);
		return message;
	}

	private static StartOfGameMessageManager Messages(params StartOfGameMessage[] messages)
	{
		UiTestScene.Managers(typeof(StartOfGameMessageManager), typeof(ThemeEventManager));
		StartOfGameMessageManager manager = Manager<StartOfGameMessageManager>.Instance;
		manager.Initialize();
		manager.StartOfGameMessages.AddRange(messages);
		return manager;
	}

	[Fact]
	public void ActiveMessages_AreTheDatedOnesRunningTodayNewestFirst()
	{
		StartOfGameMessageManager manager = Messages(
			Message("OLD_NEWS", StartOfGameMessage.AvailabilityTypes.SpecificDates, -10, 5),
			Message("EXPIRED", StartOfGameMessage.AvailabilityTypes.SpecificDates, -10, -2),
			Message("TIP", StartOfGameMessage.AvailabilityTypes.AlwaysLimited),
			Message("NEWS", StartOfGameMessage.AvailabilityTypes.SpecificDates, -1, 5),
			Message("UPCOMING", StartOfGameMessage.AvailabilityTypes.SpecificDates, 3, 9));

		manager.UpdateActiveStartOfGameMessages();

		Assert.Equal(new[] { "NEWS", "OLD_NEWS" }, manager.ActiveStartOfGameMessages.ConvertAll(m => m.ID));
	}

	[Fact]
	public void LimitedMessage_IsShownAloneWhenNothingElseRuns()
	{
		StartOfGameMessageManager manager = Messages(
			Message("EXPIRED", StartOfGameMessage.AvailabilityTypes.SpecificDates, -10, -2),
			Message("TIP", StartOfGameMessage.AvailabilityTypes.AlwaysLimited),
			Message("TIP2", StartOfGameMessage.AvailabilityTypes.AlwaysLimited));

		manager.UpdateActiveStartOfGameMessages();

		Assert.Single(manager.ActiveStartOfGameMessages);
		Assert.StartsWith("TIP", manager.ActiveStartOfGameMessages[0].ID);
	}

	[Fact]
	public void ReadMessage_IsSavedAndStaysHiddenAfterLoading()
	{
		StartOfGameMessageManager manager = Messages(
			Message("NEWS", StartOfGameMessage.AvailabilityTypes.Always),
			Message("SALE", StartOfGameMessage.AvailabilityTypes.Always));
		manager.StartOfGameMessages[0].MessageRead = true;
		Hashtable save = new Hashtable();
		manager.GetData(save);

		Host.Reset();
		StartOfGameMessageManager loaded = Messages(
			Message("NEWS", StartOfGameMessage.AvailabilityTypes.Always),
			Message("SALE", StartOfGameMessage.AvailabilityTypes.Always));
		loaded.SetData(save["StartOfGameMessageManager"] as Hashtable);

		Assert.Equal(new[] { "SALE" }, loaded.ActiveStartOfGameMessages.ConvertAll(m => m.ID));
	}

	[Fact]
	public void ThemeEventMessage_FollowsItsHolidayDates()
	{
		StartOfGameMessage christmasNews = Message("CHRISTMAS", StartOfGameMessage.AvailabilityTypes.ThemeEventDates);
		christmasNews.Theme = ItemInformationData.Themes.Christmas;
		StartOfGameMessage easterNews = Message("EASTER", StartOfGameMessage.AvailabilityTypes.ThemeEventDates);
		easterNews.Theme = ItemInformationData.Themes.Easter;
		StartOfGameMessageManager manager = Messages(christmasNews, easterNews);
		ThemeEvent christmas = new ThemeEvent(ItemInformationData.Themes.Christmas) { Type = ThemeEvent.Types.Holiday };
		UiTestScene.SetDate(christmas.StartDate, -2);
		UiTestScene.SetDate(christmas.EndDate, 2);
		ThemeEvent easter = new ThemeEvent(ItemInformationData.Themes.Easter) { Type = ThemeEvent.Types.Holiday };
		UiTestScene.SetDate(easter.StartDate, 20);
		UiTestScene.SetDate(easter.EndDate, 30);
		Manager<ThemeEventManager>.Instance.Events.AddRange(new[] { christmas, easter });

		manager.UpdateActiveStartOfGameMessages();

		Assert.Equal(new[] { "CHRISTMAS" }, manager.ActiveStartOfGameMessages.ConvertAll(m => m.ID));
	}
}
