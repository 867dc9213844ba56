using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The bank (job 39) and the time events it runs on (job 42).
/// </summary>
public class BankTests : GameTest
{
	private static BankSystem Bank
	{
		get { return Manager<GameManager>.Instance.BankSystem; }
	}

	private static Currency Gems
	{
		get { return Manager<DataManager>.Instance.PlayerData.Currency.Gems; }
	}

	/// <summary>
	/// A deposit offer's row, as the BankPopup lays it out, filled from the offer as
	/// BankPopup.Initialize does.
	/// </summary>
	private static BankOption Option(BankData offer)
	{
		GameObject row = new GameObject("BankOption1");
		foreach (string path in new[] { "ProfitInfo/ProfitContent/ProfitLabel", "DealInfo/TimeInfo/Label", "DealInfo/PercentageLabel", "DealInfo/DepositButton/Price" })
		{
			StartScene.Child(row, path).AddComponent<UILabel>();
		}
		foreach (string path in new[] { "ProfitInfo/ProfitContent", "DealInfo/TimeInfo" })
		{
			CenterContent center = StartScene.Child(row, path).AddComponent<CenterContent>();
			StartScene.Set(center, "icon", center.transform);
			StartScene.Set(center, "label", center.GetComponentInChildren<UILabel>());
		}
		BankOption option = row.AddComponent<BankOption>();
		option.Initialize(offer);
		return option;
	}

	private static Hashtable Save()
	{
		Hashtable save = new Hashtable();
		Bank.GetData(save);
		Manager<EventManager>.Instance.GetData(save);
		Manager<AchievementsManager>.Instance.GetData(save);
		return save;
	}

	[Fact]
	public void StoreGemsPaysAndWithdrawalCreditsProfit()
	{
		EconomyScene.Build();
		BankData offer = Bank.BankingOptions[0];
		Gems.Set(offer.AmountOfGems + 5);

		Option(offer).StoreGems();

		Assert.Equal(5, Gems.Amount);
		Assert.Same(offer, Bank.SelectedOption);
		Assert.False(Bank.CanWithdraw);
		Assert.Equal("0", Save().GetHashtable("BankSystem").Get("SelectedOption"));

		// The Banking event ticks once a second until the offer's time is up.
		EconomyScene.RunSeconds(offer.Duration + 60, 60f);
		Assert.True(Bank.CanWithdraw);

		// What the vault animation of BankPopup.WithdrawGems ends with.
		Bank.RetrieveGems();

		Assert.Equal(5 + offer.Profit, Gems.Amount);
		Assert.True(Bank.CanStore);
		Assert.Empty(Manager<EventManager>.Instance.GameEvents);
		Assert.Equal(offer.ProfitFormatted.ToString(), Save().GetHashtable("AchievementsManager").Get("BankProfit"));
	}

	[Fact]
	public void EveryNewTimeEventHasItsOwnId()
	{
		EconomyScene.Build();
		EventManager events = Manager<EventManager>.Instance;

		TimeEvent first = events.AddEvent(TimeData.DateAndTime, 60, TimeEvent.TimeEventTypes.Banking);
		TimeEvent second = events.AddEvent(TimeData.DateAndTime, 60, TimeEvent.TimeEventTypes.Banking);

		// A saved event finds its plants and structures again by this id.
		Assert.NotEqual(first.ID, second.ID);
	}

	[Fact]
	public void StoreGemsWithoutEnoughGemsDepositsNothing()
	{
		EconomyScene.Build();
		BankData offer = Bank.BankingOptions[0];
		Gems.Set(offer.AmountOfGems - 1);

		Option(offer).StoreGems();

		Assert.Equal(offer.AmountOfGems - 1, Gems.Amount);
		Assert.True(Bank.CanStore);
		Assert.Empty(Manager<EventManager>.Instance.GameEvents);
		Assert.Equal("NotEnoughGems", EconomyScene.ShownMessage);
	}

	[Fact]
	public void DepositTimeRunsOnWhileTheGameIsClosed()
	{
		EconomyScene.Build();
		BankData offer = Bank.BankingOptions[0];
		Gems.Set(offer.AmountOfGems);
		Option(offer).StoreGems();
		Host.Step();
		Hashtable save = Save();
		// The deposit was made longer ago than the offer's time.
		Hashtable banking = (Hashtable)save.GetHashtable("EventManager").GetArrayList("Events")[0];
		banking["Date"] = TimeData.LocalTime.AddSeconds(-offer.Duration - 10).ToString();

		Host.Reset();
		EconomyScene.Build();
		Bank.SetData(save.GetHashtable("BankSystem"));
		Manager<EventManager>.Instance.SetData(save.GetHashtable("EventManager"));
		Host.Run(2);

		Assert.Equal(0, Bank.BankingOptions.IndexOf(Bank.SelectedOption));
		Assert.NotNull(Bank.TimeEvent);
		Assert.True(Bank.CanWithdraw);
	}
}

/// <summary>
/// The simulated stock market (job 40).
/// </summary>
public class StockMarketTests : GameTest
{
	private const int MarketId = 2;

	/// <summary>
	/// One market with its stock, set on the StockManager as the scene does.
	/// </summary>
	private static void Build()
	{
		EconomyScene.Build(root =>
		{
			StockMarket market = new StockMarket();
			StartScene.Set(market, "id", MarketId);
			StartScene.Set(market, "name", "Fish");
			StartScene.Set(market, "minValue", 10);
			StartScene.Set(market, "maxValue", 40);
			StartScene.Set(market, "updateInterval", 1f);
			StartScene.Set(market, "minGoalTime", 1);
			StartScene.Set(market, "maxGoalTime", 2);
			StartScene.Set(market, "historyLength", 6);
			Stock stock = new Stock();
			StartScene.Set(stock, "maxOwnedStocks", 10);
			StartScene.Set(market, "stockInfo", stock);
			root.transform.Find("StockManager").GetComponent<StockManager>().stockMarkets.Add(market);
		});
	}

	private static StockMarket Market
	{
		get { return Manager<StockManager>.Instance.GetStockMarketByID(MarketId); }
	}

	private static Stock Holding
	{
		get { return Manager<StockManager>.Instance.GetStockByID(MarketId); }
	}

	[Fact]
	public void MarketTicksWithinItsRangeAndRecordsHistory()
	{
		Build();
		int[] start = (int[])Market.LastValues.Clone();

		EconomyScene.RunSeconds(300f, 0.5f);

		Assert.NotNull(Holding);
		Assert.Equal(6, Market.LastValues.Length);
		Assert.NotEqual(start, Market.LastValues);
		Assert.All(Market.LastValues, v => Assert.InRange(v, 10, 40));
		Assert.Equal(Market.LastValues[5], Market.CurrentValue);
		Assert.Equal(Market.CurrentValue, Manager<StockManager>.Instance.GetStockPrice(MarketId));
	}

	[Fact]
	public void HoldingIsCappedAveragedAndSaved()
	{
		Build();
		int firstPrice = Market.CurrentValue;
		Holding.AddStock(4);
		EconomyScene.RunSeconds(30f, 0.5f);
		int secondPrice = Market.CurrentValue;

		Holding.AddStock(20);

		Assert.Equal(10, Holding.Amount);
		Assert.Equal((firstPrice * 4 + secondPrice * 6) / 10, Holding.AverageBuyPrice);
		Hashtable save = new Hashtable();
		Manager<StockManager>.Instance.GetData(save);
		int average = Holding.AverageBuyPrice;

		Host.Reset();
		Build();
		Manager<StockManager>.Instance.SetData(save.GetHashtable("StockManager"));

		Assert.Equal(10, Holding.Amount);
		Assert.Equal(average, Holding.AverageBuyPrice);
		Holding.RemoveStock(Holding.Amount);
		Assert.Equal(0, Holding.AverageBuyPrice);
	}
}

/// <summary>
/// Daily rewards (job 46).
/// </summary>
public class DailyRewardTests : GameTest
{
	[Fact]
	public void NewGameOffersTodaysRewardAndClaimingPaysIt()
	{
		EconomyScene.Build(root =>
		{
			Reward gems = new Reward();
			StartScene.Set(gems, "gemReward", 7);
			DailyRewardData data = new DailyRewardData();
			StartScene.Set(data, "id", "GEMS7");
			StartScene.Set(data, "reward", gems);
			DailyReward day = new DailyReward();
			day.ID = "DAY";
			day.Rewards.Add(data);
			DailyRewardManager manager = root.transform.Find("DailyRewardManager").GetComponent<DailyRewardManager>();
			manager.DailyRewards.Add(day);
		});
		DailyRewardManager daily = Manager<DailyRewardManager>.Instance;

		daily.NewGame();

		Assert.True(daily.HasRewards);
		Assert.Equal(daily.DaysVisible, daily.VisibleRewards.Count);
		Assert.Equal("GEMS7", daily.VisibleRewards[0].ID);
		Hashtable save = new Hashtable();
		daily.GetData(save);
		Assert.Equal("GEMS7", save.GetHashtable("DailyRewardManager").Get("CurrentReward"));

		daily.HandleReward();

		Assert.Equal(7, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		save = new Hashtable();
		daily.GetData(save);
		Assert.False(save.GetHashtable("DailyRewardManager").ContainsKey("CurrentReward"));
		Assert.Equal("DAY,GEMS7", save.GetHashtable("DailyRewardManager").GetArrayList("RewardHistory")[0]);
	}
}

/// <summary>
/// Vouchers (job 61) and Steam DLC claims (job 58).
/// </summary>
public class VoucherTests : GameTest
{
	/// <summary>
	/// The game's one voucher, with a gem reward, set on the VoucherManager as the scene does.
	/// </summary>
	private static void Build()
	{
		EconomyScene.Build(root =>
		{
			Reward gems = new Reward();
			StartScene.Set(gems, "gemReward", 50);
			Voucher voucher = new Voucher("GEMS50", Voucher.VoucherTypes.Reward);
			StartScene.Set(voucher, "reward", gems);
			StartScene.Set(root.transform.Find("VoucherManager").GetComponent<VoucherManager>(), "vouchers", new List<Voucher> { voucher });
		});
	}

	/// <summary>
	/// The Vouchers tab with the code typed in.
	/// </summary>
	private static VouchersTab Tab(string code)
	{
		GameObject tab = new GameObject("VouchersTab");
		UIInput input = StartScene.Child(tab, "CodeInput").AddComponent<UIInput>();
		input.label = StartScene.Child(tab, "CodeInput/Label").AddComponent<UILabel>();
		input.label.text = code;
		VouchersTab vouchersTab = tab.AddComponent<VouchersTab>();
		vouchersTab.InitializeBase();
		return vouchersTab;
	}

	[Fact]
	public void RedeemRefusesACodeThePlayerAlreadyRedeemed()
	{
		using GameServer server = GameServer.Start();
		Build();
		Hashtable save = new Hashtable();
		save["Redeemed"] = new Hashtable { { "GEMS50", new ArrayList { "ABCD1234" } } };
		Manager<VoucherManager>.Instance.SetData(save);

		Tab("abcd1234").Redeem();
		Host.Step();

		Assert.Equal("VoucherRedeemed", EconomyScene.ShownMessage);
		Assert.Equal(0, Manager<DataManager>.Instance.PlayerData.Currency.Gems.Amount);
		Hashtable saved = new Hashtable();
		Manager<VoucherManager>.Instance.GetData(saved);
		Assert.Equal(new ArrayList { "ABCD1234" }, saved.GetHashtable("VoucherManager").GetHashtable("Redeemed").GetArrayList("GEMS50"));

		// Any other code is the server's to answer, and it knows none.
		Tab("wxyz9876").Redeem();
		RunUntil(() => EconomyScene.ShownMessage != "RedeemingVoucher");
		Assert.Equal("VoucherNotFound", EconomyScene.ShownMessage);
		Assert.Equal(new[] { "redeem_voucher" }, server.Requests);
	}

	[Fact]
	public void RedeemOfAnIncompleteCodeSendsNothing()
	{
		Build();

		Tab("ABC").Redeem();

		Assert.Equal("VoucherIncomplete", EconomyScene.ShownMessage);
	}

	[Fact]
	public void ClaimedDlcIsSavedAndOwnsOnlyThatDlc()
	{
		Build();
		Hashtable save = new Hashtable();
		save["claimedDlcList"] = "388780";

		Manager<InAppPurchaseManager>.Instance.SetData(save);

		Assert.True(Manager<InAppPurchaseManager>.Instance.ContainsDLC(388780));
		Assert.False(Manager<InAppPurchaseManager>.Instance.ContainsDLC(388781));
		Hashtable saved = new Hashtable();
		Manager<InAppPurchaseManager>.Instance.GetData(saved);
		Assert.Equal("388780", saved.GetHashtable("InAppPurchaseManager").Get("claimedDlcList"));
	}
}
