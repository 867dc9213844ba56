using UnityEngine;
using Xunit;

/// <summary>
/// What the economy's tests share: the player's gems, the inventory's tabs and a second start that
/// continues the save.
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
	/// Opens the inventory with its HUD button and presses the tab's button.
	/// </summary>
	protected static InventoryPopup OpenTab(InventoryPopup.TabPaths tab)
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
	/// Saves, starts the program again and continues the save from its slot.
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

	public override void Dispose()
	{
		Host.FrameTime = 1f / 30f;
		base.Dispose();
	}
}

/// <summary>
/// The bank (job 39).
/// </summary>
public class BankTests : EconomyTest
{
	[Fact]
	public void DepositPaysOutWithProfitOnceItsTimeIsUp()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		Gems.Add(50);
		Continue();
		RunThrough(() => Manager<GameManager>.Instance.GameIsReady);
		NPC gecko = Manager<GameManager>.Instance.NPCs[NPC.NPCType.GeckoFemale];
		Talk(gecko);
		Manager<GameManager>.Instance.Player.InteractWithEntity(gecko);
		RunUntil(() => CurrentPopup is BankPopup);
		BankPopup bank = (BankPopup)CurrentPopup;
		bank.GetComponentInChildren<BankOption>().StoreGems();
		Assert.Equal(12, Gems.Amount);
		bank.Close();
		RunThrough(() => !DialogMenu.Enabled);
		Host.FrameTime = 60f;
		Host.RunSeconds(3660f);
		Host.FrameTime = 1f / 30f;
		Manager<GameManager>.Instance.Player.InteractWithEntity(gecko);
		RunUntil(() => CurrentPopup is BankPopup);
		bank.WithdrawGems();
		RunUntil(() => Gems.Amount == 67);
	}
}

/// <summary>
/// Vouchers (job 61).
/// </summary>
public class VoucherTests : EconomyTest
{
	[Fact]
	public void RedeemAsksTheServerWhichKnowsNoCode()
	{
		using GameServer server = GameServer.Start();
		StartOwned();
		Play();
		PlayIntro();
		VouchersTab tab = (VouchersTab)OpenTab(InventoryPopup.TabPaths.VouchersTab).SelectedTab;
		tab.GetComponentInChildren<UIInput>().value = "wxyz9876";
		tab.Redeem();
		RunUntil(() => Manager<MenuManager>.Instance.Messages.Current is FeedbackMessage);
		Assert.Contains("redeem_voucher", server.Requests);
	}
}

/// <summary>
/// The stock market (job 40).
/// </summary>
public class StockMarketTests : EconomyTest
{
	[Fact]
	public void BoardBuysAndSellsStock()
	{
		StartOwned();
		Play();
		PlayIntro();
		StockCounter board = Object.FindObjectOfType<StockCounter>();
		Manager<GameManager>.Instance.Player.InteractWithEntity(board);
		RunUntil(() => CurrentPopup is StockMarketPopup);
		StockMarketPopup popup = (StockMarketPopup)CurrentPopup;
		int price = Manager<StockManager>.Instance.GetStockPrice(1);
		popup.IncAmount();
		popup.BuyStocks();
		Assert.Equal(12 - price, Gems.Amount);
		Host.Run(300);
		popup.SellStocks();
		Assert.Equal(12 - price + Manager<StockManager>.Instance.GetStockPrice(1), Gems.Amount);
	}
}

/// <summary>
/// Daily rewards (job 46).
/// </summary>
public class DailyRewardTests : EconomyTest
{
	[Fact]
	public void TodaysRewardShowsAtTheIntroEndAndClosingClaimsIt()
	{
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
	}
}
