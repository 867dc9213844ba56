using UnityEngine;
using Xunit;

/// <summary>
/// What the economy's tests share: the player's gems, the inventory's tabs, the message shown and a
/// second start that continues the save.
/// </summary>
public abstract class EconomyTest : GameTest
{
	protected static Currency Gems
	{
		get { return Manager<DataManager>.Instance.PlayerData.Currency.Gems; }
	}

	protected static Popup CurrentPopup
	{
		get { return Manager<MenuManager>.Instance.Popups.Current; }
	}

	/// <summary>
	/// The localization file of the message shown, such as "NotEnoughGems"; null when none shows.
	/// </summary>
	protected static string ShownMessage
	{
		get
		{
			Message message = Manager<MenuManager>.Instance.Messages.Current;
			return message == null ? null : message.transform.Find("Anchor_Top/PopupPanel/Content/MessageArea/Message").GetComponent<LocalizedObject>().FileName;
		}
	}

	/// <summary>
	/// Opens the inventory with its HUD button and presses the tab's button.
	/// </summary>
	internal static InventoryPopup OpenTab(InventoryPopup.TabPaths tab)
	{
		Manager<MenuManager>.Instance.InGameMenu.InventoryButton.OpenInventory();
		InventoryPopup popup = Manager<MenuManager>.Instance.Get<InventoryPopup>("InventoryPopup");
		popup.TabButtons[tab].SelectTab();
		return popup;
	}

	/// <summary>
	/// Reads on through dialogs and closes each popup that opens until one of the type shows, and
	/// returns it.
	/// </summary>
	protected static T Until<T>() where T : Popup
	{
		RunUntil(() =>
		{
			if (CurrentPopup is T)
			{
				return true;
			}
			if (DialogMenu.Enabled && DialogMenu.Dialog.FirstLine != null && !Manager<GameManager>.Instance.CameraSystem.IsTransitioning)
			{
				DialogMenu.NextDialog();
			}
			else if (CurrentPopup != null)
			{
				CurrentPopup.Close();
			}
			return false;
		}, 3000);
		return (T)CurrentPopup;
	}

	/// <summary>
	/// Saves, starts the program again, picks the save's slot and presses CONTINUE.
	/// </summary>
	protected static void Continue()
	{
		HandleData.SaveGame();
		Host.Reset();
		BuildScene();
		RunUntil(() => Manager<MenuManager>.Instance.Initialized && CurrentPopup is SaveGamePopup, 3000);
		CurrentPopup.GetComponentInChildren<SaveFileField>().Select();
		RunUntil(() => Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME && LoadingBar.text != "Loading", 3000);
		Manager<MenuManager>.Instance.Get<Transition>("StartGameTransition").GetComponentInChildren<LoadingBarButton>(true).StartGame();
	}
}

/// <summary>
/// The bank, the stock market, daily rewards and the theme one unlocks, and vouchers.
/// </summary>
public class EconomyTests : EconomyTest
{
	/// <summary>
	/// Talks to the gecko, whose one offer is her bank.
	/// </summary>
	private static BankPopup Bank()
	{
		Manager<GameManager>.Instance.Player.InteractWithEntity(Manager<GameManager>.Instance.NPCs[NPC.NPCType.GeckoFemale]);
		return Until<BankPopup>();
	}

	[Fact]
	public void Bank_TheGeckoKeepsADepositAndPaysItBackWithProfitOnceItsTimeIsUp()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		Talk(Manager<GameManager>.Instance.NPCs[NPC.NPCType.GeckoFemale]);
		Bank().GetComponentInChildren<BankOption>().StoreGems();
		Assert.Equal(12, Gems.Amount);
		Assert.Equal("NotEnoughGems", ShownMessage);
		Assert.True(Manager<GameManager>.Instance.BankSystem.CanStore);
		Gems.Add(50);
		Continue();
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);

		BankPopup bank = Bank();
		bank.GetComponentInChildren<BankOption>().StoreGems();
		Assert.Equal(12, Gems.Amount);
		Assert.True(bank.transform.Find("Anchor_Top/PopupPanel/Content/WithdrawalContent").gameObject.activeSelf);
		bank.Close();
		RunThrough(() => !DialogMenu.Enabled);
		Host.FrameTime = 60f;
		Host.RunSeconds(3660f);
		Host.FrameTime = 1f / 30f;
		Bank().WithdrawGems();
		RunUntil(() => Manager<GameManager>.Instance.BankSystem.CanStore);

		Assert.Equal(67, Gems.Amount);
	}

	[Fact]
	public void StockMarket_TheBoardSellsStockAtItsPriceAndBuysItBackAtTheNewOne()
	{
		StartOwned();
		Play();
		PlayIntro();
		Manager<GameManager>.Instance.Player.InteractWithEntity(Object.FindObjectOfType<StockCounter>());
		StockMarketPopup popup = Until<StockMarketPopup>();
		StockMarket fish = Manager<StockManager>.Instance.GetStockMarketByID(1);
		int cost = 2 * fish.CurrentValue;
		popup.IncAmount();
		popup.IncAmount();
		popup.BuyStocks();
		Assert.Equal(12 - cost, Gems.Amount);
		Assert.Equal(2, Manager<StockManager>.Instance.GetStockByID(1).Amount);
		Host.Run(300);
		int sale = 2 * fish.CurrentValue;
		popup.SellStocks();

		Assert.Equal(12 - cost + sale, Gems.Amount);
		Assert.Equal(0, Manager<StockManager>.Instance.GetStockByID(1).Amount);
		Assert.True(popup.transform.Find("Anchor_Top/PopupPanel/Content/BuyStockContent").gameObject.activeSelf);
	}

	[Fact]
	public void DailyReward_TodaysShowsAtTheIntroEndAndClosingItClaimsItForTheDayAndTheThirdDaysUnlocksATheme()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		NPC guide = Manager<GameManager>.Instance.NPCs[NPC.NPCType.PigFemale];
		Talk(guide, 1);
		Manager<GameManager>.Instance.Player.InteractWithEntity(guide);
		DailyRewardPopup popup = Until<DailyRewardPopup>();
		int gems = Gems.Amount;
		popup.Close();
		Assert.Equal(gems + 7, Gems.Amount);
		RunThrough(() => !Manager<TutorialManager>.Instance.IntroTutorial);
		Continue();

		Assert.False(Manager<DailyRewardManager>.Instance.HasRewards);
		server.Ahead = System.TimeSpan.FromDays(1);
		Continue();
		Until<DailyRewardPopup>().Close();
		server.Ahead = System.TimeSpan.FromDays(2);
		Continue();
		Until<DailyRewardPopup>().Close();
		ThemeUnlockedPopup unlocked = Assert.IsType<ThemeUnlockedPopup>(CurrentPopup);
		Assert.True(Manager<ThemeEventManager>.Instance.GetEvent(ItemInformationData.Themes.Japanese).IsActive);
		Assert.Single(unlocked.GetComponentsInChildren<RewardBadge>());
		// Shared logged out: the pack's Graph API picture needs no login.
		unlocked.Share();
		RunUntil(() => CurrentPopup is ShareMessagePopup);
		Assert.NotNull(CurrentPopup.transform.Find("Anchor_Top/PopupPanel/Content/InformationPanel/MessageContent/Texture").GetComponent<UITexture>().mainTexture);
		((ShareMessagePopup)CurrentPopup).Publish();
		CatalogueTab tab = (CatalogueTab)OpenTab(InventoryPopup.TabPaths.CatalogueTab).SelectedTab;
		Host.Run(3);
		tab.CatalogueTabButtons.Find(b => b.Category != null && b.Category.ID == "ThemeStorefront").SelectTab();
		Host.Run(3);
		CatalogueStoreFrontBadge badge = Assert.Single(tab.GetComponentsInChildren<CatalogueStoreFrontBadge>());
		Assert.Same(badge.transform.Find("PrefabHolder"), Manager<ThemeEventManager>.Instance.GetEvent(ItemInformationData.Themes.Japanese).ThemePackChild.parent);

		// Escape in the store front goes back to the first category, and then closes the inventory.
		ActionTests.Press(KeyCode.Escape, false);
		Assert.Equal("Miscellaneous", tab.SelectedCategory.ID);
		ActionTests.Press(KeyCode.Escape, false);
		Assert.Null(CurrentPopup);
	}

	[Fact]
	public void Vouchers_ACodeIsAskedOfTheServerWhichKnowsNoneAndAShortOneIsNotSent()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		VouchersTab tab = (VouchersTab)OpenTab(InventoryPopup.TabPaths.VouchersTab).SelectedTab;
		UIInput code = tab.GetComponentInChildren<UIInput>();
		code.value = "abc";
		tab.Redeem();
		Assert.Equal("VoucherIncomplete", ShownMessage);
		code.value = "wxyz9876";
		tab.Redeem();
		Assert.Equal("RedeemingVoucher", ShownMessage);
		RunUntil(() => ShownMessage != "RedeemingVoucher");

		Assert.Equal("VoucherNotFound", ShownMessage);
		Assert.Single(server.Requests, "redeem_voucher");
		Assert.Equal(12, Gems.Amount);
	}
}
