using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// In-app purchases and starter packs from the HUD, with Steam running and the
/// game owned: the server stand-in refuses the Steam order, so nothing is paid, unless the test
/// has the player pay.
/// </summary>
public class PurchaseTests : GameTest
{
	private readonly GameServer server = GameServer.Start();

	public override void Dispose()
	{
		this.server.Dispose();
		base.Dispose();
	}

	private static int Gems
	{
		get { return Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount; }
	}

	[Fact]
	public void GemPackFromTheCreditsButtonIsOrderedFromSteamAndRefused()
	{
		StartOwned();
		Play();
		PlayIntro();
		InventoryPopup inventory = Menus.Get<InventoryPopup>("InventoryPopup");

		Object.FindObjectOfType<CreditsButton>().BuyCredits();
		CatalogueCurrencyBadge pack = null;
		RunUntil(() => (pack = inventory.GetComponentInChildren<CatalogueCurrencyBadge>()) != null && pack.transform.Find("Price").GetComponent<UILabel>().text == "$ 0.99");
		Assert.Equal(InventoryPopup.TabPaths.CatalogueTab, inventory.SelectedPath);
		int requests = this.server.Requests.Length;
		pack.HandleInAppPurchase();

		Assert.Same(Menus.Get<Message>("ProgressMessage"), Menus.Messages.Current);
		RunUntil(() => Menus.Messages.Current is FeedbackMessage);
		Assert.Equal(new[] { "can_make_purchase", "steam_purchase" }, this.server.Requests.Skip(requests).Where(r => r.EndsWith("purchase")));
		Assert.Equal(12, Gems);
		Assert.Equal(0, Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount);
	}

	/// <summary>
	/// Plays the intro, whose end schedules the starter pack, and pulls a weed for the next level:
	/// the level-up shows the pack's popup, which is left open.
	/// </summary>
	private static StarterPack ShowStarterPack()
	{
		StartOwned();
		Play();
		PlayIntro();
		StarterPack pack = Assert.Single(Manager<StarterPackManager>.Instance.ActiveStarterPacks);
		Assert.True(pack.IsNewStarterPack);
		// The XP of a long time's play, one short of level 3.
		Manager<LevelManager>.Instance.AddXP(99, false);

		Manager<GameManager>.Instance.Player.InteractWithEntity(Manager<GameManager>.Instance.PlantSystem.Objects.Find(p => p.DataPositionX == 58 && p.DataPositionZ == 40));
		RunUntil(() => Menus.Popups.Current is LevelUpPopup);
		Menus.Popups.Current.Close();
		Assert.IsType<StarterPackPopup>(Menus.Popups.Current);
		return pack;
	}

	[Fact]
	public void StarterPackShownAtTheNextLevelUpIsOfferedOnTheHudRefusedUnpaidAndReceivedOncePaid()
	{
		StarterPack pack = ShowStarterPack();
		Menus.Popups.Current.Close();
		StarterPackButton button = Menus.InGameMenu.StarterPackButtons[0];
		RunUntil(() => button.Enabled);
		Assert.Same(pack, button.StarterPack);

		button.Open();
		int requests = this.server.Requests.Length;
		((StarterPackPopup)Menus.Popups.Current).Purchase();
		Assert.Same(Menus.Get<Message>("ProgressMessage"), Menus.Messages.Current);
		RunUntil(() => Menus.Messages.Current is FeedbackMessage);
		Assert.Equal(new[] { "can_make_purchase", "steam_purchase" }, this.server.Requests.Skip(requests).Where(r => r.EndsWith("purchase")));
		Assert.Equal("STARTER_PACK", pack.CurrentPurchase.RewardId);
		Assert.False(pack.Purchased);
		Assert.Equal(12, Gems);

		// The player pays: the server takes the order and Steam reports it authorized.
		this.server.PaysOrders = true;
		Menus.Messages.Current.Close();
		((StarterPackPopup)Menus.Popups.Current).Purchase();
		RunUntil(() => this.server.Requests.Count(r => r == "steam_purchase") == 2);
		Steamworks.SteamTestHooks.Post(new Steamworks.MicroTxnAuthorizationResponse_t { m_bAuthorized = 1 });
		RunUntil(() => Menus.Popups.Current is StarterPackReceivedPopup);
		Assert.True(pack.Purchased);
		Assert.Equal(22, Gems);

		// After a page in the Steam overlay (Settings → Feedback) a paid gem pack still arrives.
		Menus.Popups.Current.Close();
		InterfaceTests.OpenSettings().GetComponentInChildren<SettingsContent>().Feedback();
		Object.FindObjectOfType<CreditsButton>().BuyCredits();
		CatalogueCurrencyBadge gems = null;
		RunUntil(() => (gems = Menus.Get<InventoryPopup>("InventoryPopup").GetComponentInChildren<CatalogueCurrencyBadge>()) != null && gems.transform.Find("Price").GetComponent<UILabel>().text == "$ 0.99");
		gems.HandleInAppPurchase();
		RunUntil(() => this.server.Requests.Count(r => r == "steam_purchase") == 3);
		Steamworks.SteamTestHooks.Post(new Steamworks.MicroTxnAuthorizationResponse_t { m_bAuthorized = 1 });
		RunUntil(() => Gems == 122);
	}

	[Fact]
	public void StarterPackOfferCountsDownItsHourAndIsWithdrawnAtItsEnd()
	{
		StarterPack pack = ShowStarterPack();
		UILabel time = Menus.Popups.Current.transform.Find("Anchor_Top/PopupPanel/Content/TimeContent/TimeLabel").GetComponent<UILabel>();
		Assert.Equal("1:00:00", time.text);

		Host.FrameTime = 60f;
		Host.RunSeconds(1200f);
		Assert.Equal("40:00", time.text);
		Host.RunSeconds(2460f);

		Assert.False(pack.IsActive);
		Assert.Empty(Manager<StarterPackManager>.Instance.ActiveStarterPacks);
		Assert.Null(Menus.Popups.Current);
		Assert.False(Menus.InGameMenu.StarterPackButtons[0].Enabled);
	}
}
