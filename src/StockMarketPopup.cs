/*
 * Popup for buying and selling shares of the market selected in the stock manager. Enable picks
 * the market and shows the buy panel when no shares are owned, or the sell panel otherwise. It
 * then starts UpdateStockInfo, which redraws the labels, the graph mesh, the pen marker and the
 * average-buy baseline on a timer until Disable stops it. IncAmount and DecAmount set how many
 * shares to buy. BuyStocks spends gems and SellStocks sells every owned share; each swaps the
 * panels and saves the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StockMarketPopup : Popup
{
	[SerializeField]
	private Color profitColor = new Color(0.3529412f, 0.74509805f, 0f);

	[SerializeField]
	private Color lossColor = new Color(1f, 0.13725491f, 0f);

	private StockMarket stockMarket;

	private UILabel priceLabel;

	private UILabel amountLabel;

	private UILabel profitLabel;

	private UILabel purchasePriceLabel;

	private UILabel sellingPriceLabel;

	private LocalizedObject marketLocalizedObject;

	private LocalizedObject totalLocalizedObject;

	private LocalizedObject sellContentLocalizedObject;

	private UILabel graphicsAverageValue;

	private UILabel graphicsMaxValue;

	private UILabel graphicsMinValue;

	private int amount;

	private float penStartHeight;

	private float baselineStartHeight;

	private Button buyStockButton;

	public override void InitializeBase()
	{
		base.InitializeBase();
		cachedTransforms.Add("PopupBackGround", cachedTransforms["PopupPanel"].FindChild("Content/PopupBackground"));
		cachedTransforms.Add("BuyStockContent", cachedTransforms["PopupPanel"].FindChild("Content/BuyStockContent"));
		cachedTransforms.Add("SellStockContent", cachedTransforms["PopupPanel"].FindChild("Content/SellStockContent"));
		cachedTransforms.Add("StockPriceLabel", cachedTransforms["BuyStockContent"].FindChild("BuyInfo/Price/Title"));
		cachedTransforms.Add("StockMarketLabel", cachedTransforms["PopupBackGround"].FindChild("Top/Title"));
		cachedTransforms.Add("StockMarketAmount", cachedTransforms["BuyStockContent"].FindChild("BuyInfo/BuyAmount/Title"));
		cachedTransforms.Add("StockMarketProfit", cachedTransforms["SellStockContent"].FindChild("SellInfo/Price/Title"));
		cachedTransforms.Add("StockMarketPurchasePrice", cachedTransforms["SellStockContent"].FindChild("SellInfo/SellStats/Prices/Title1"));
		cachedTransforms.Add("StockMarketSellingPrice", cachedTransforms["SellStockContent"].FindChild("SellInfo/SellStats/Prices/Title2"));
		cachedTransforms.Add("StockMarketTotal", cachedTransforms["SellStockContent"].FindChild("SellInfo/Background/Body/Title"));
		cachedTransforms.Add("StockMarketSellContent", cachedTransforms["SellStockContent"].FindChild("SellInfo/Background/Title/Title"));
		cachedTransforms.Add("StockGraphicsAverageValue", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/Values/AverageValue"));
		cachedTransforms.Add("StockGraphicsMaxValue", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/Values/MaxValue"));
		cachedTransforms.Add("StockGraphicsMinValue", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/Values/MinValue"));
		cachedTransforms.Add("StockMarketIcon", cachedTransforms["PopupBackGround"].FindChild("Top/Icon"));
		cachedTransforms.Add("GraphicsPen", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/StockHistory/pen"));
		cachedTransforms.Add("GraphVisual", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/StockHistory/GraphVisual"));
		cachedTransforms.Add("BaseLine", cachedTransforms["PopupBackGround"].FindChild("Center/CenterPanel/StockHistory/baseline"));
		priceLabel = cachedTransforms["StockPriceLabel"].GetComponent<UILabel>();
		amountLabel = cachedTransforms["StockMarketAmount"].GetComponent<UILabel>();
		profitLabel = cachedTransforms["StockMarketProfit"].GetComponent<UILabel>();
		purchasePriceLabel = cachedTransforms["StockMarketPurchasePrice"].GetComponent<UILabel>();
		sellingPriceLabel = cachedTransforms["StockMarketSellingPrice"].GetComponent<UILabel>();
		marketLocalizedObject = cachedTransforms["StockMarketLabel"].GetComponent<LocalizedObject>();
		totalLocalizedObject = cachedTransforms["StockMarketTotal"].GetComponent<LocalizedObject>();
		sellContentLocalizedObject = cachedTransforms["StockMarketSellContent"].GetComponent<LocalizedObject>();
		buyStockButton = cachedTransforms["BuyStockContent"].FindChild("BuyInfo/BuyButton").GetComponent<Button>();
		graphicsAverageValue = cachedTransforms["StockGraphicsAverageValue"].GetComponent<UILabel>();
		graphicsMaxValue = cachedTransforms["StockGraphicsMaxValue"].GetComponent<UILabel>();
		graphicsMinValue = cachedTransforms["StockGraphicsMinValue"].GetComponent<UILabel>();
		// Start heights are kept so the pen and baseline are placed relative to them rather than
		// moving on from their current positions.
		penStartHeight = cachedTransforms["GraphicsPen"].localPosition.y;
		baselineStartHeight = cachedTransforms["BaseLine"].localPosition.y;
	}

	public override void Enable()
	{
		base.Enable();
		amount = 0;
		stockMarket = Manager<StockManager>.Instance.GetStockMarketByID(Manager<StockManager>.Instance.SelectedMarket);
		SetStockIcon(stockMarket.Name);
		bool ownsStocks = Manager<StockManager>.Instance.GetStockByID(stockMarket.ID).Amount.IsPositive();
		cachedTransforms["BuyStockContent"].gameObject.SetActive(!ownsStocks);
		cachedTransforms["SellStockContent"].gameObject.SetActive(ownsStocks);
		// Started by name so that Disable can stop it with StopCoroutine(string), which only stops
		// coroutines started by name.
		StartCoroutine("UpdateStockInfo");
	}

	public override void Disable()
	{
		base.Disable();
		StopCoroutine("UpdateStockInfo");
	}

	public void IncAmount()
	{
		Stock stockByID = Manager<StockManager>.Instance.GetStockByID(stockMarket.ID);
		// Caps the amount at the shares still allowed. Example: a maximum of 100 while owning 70
		// allows at most 30; with no room left the amount stays 0.
		int room = stockByID.MaxOwnedStocks - stockByID.Amount;
		amount++;
		amount = Mathf.Min(amount, room);
		UpdateAmount();
	}

	public void DecAmount()
	{
		// The amount never goes below zero.
		amount--;
		amount = Mathf.Max(amount, 0);
		UpdateAmount();
	}

	public void BuyStocks()
	{
		if (amount != 0)
		{
			// Total cost in gems; the shares are added only when the gem transaction call returns
			// true.
			int a = amount * stockMarket.CurrentValue;
			if (Manager<DataManager>.Instance.PlayerData.Currency.Gems.HandleTransaction(a))
			{
				Manager<StockManager>.Instance.GetStockByID(stockMarket.ID).AddStock(amount);
				// The market graph's baseline and this popup's stats are refreshed after the stock
				// changes.
				stockMarket.StockGraph.UpdateBaseLine();
				UpdateSellStats();
				UpdateBaseLine();
				cachedTransforms["BuyStockContent"].gameObject.SetActive(false);
				cachedTransforms["SellStockContent"].gameObject.SetActive(true);
				StartCoroutine("UpdateStockInfo");
				HandleData.SaveGame();
			}
		}
	}

	public void SellStocks()
	{
		Stock stockByID = Manager<StockManager>.Instance.GetStockByID(stockMarket.ID);
		// Gems and profit both use the owned amount, so they are read before RemoveStock is called
		// with it. Example: 10 shares at an average of 40, now worth 55, give 550 gems and a
		// profit of 150.
		int gems = stockByID.Amount * stockMarket.CurrentValue;
		Manager<StockManager>.Instance.GemsReceivedInSession += gems;
		Manager<DataManager>.Instance.PlayerData.Currency.Gems.Add(gems);
		Manager<AchievementsManager>.Instance.HandleStockMarketProfit((stockMarket.CurrentValue - stockByID.AverageBuyPrice) * stockByID.Amount);
		stockByID.RemoveStock(stockByID.Amount);
		stockMarket.StockGraph.UpdateBaseLine();
		amount = 0;
		UpdateAmount();
		UpdateBaseLine();
		cachedTransforms["BuyStockContent"].gameObject.SetActive(true);
		cachedTransforms["SellStockContent"].gameObject.SetActive(false);
		// The notification carries the gems received over the whole session, not just from this
		// sale.
		Manager<NotificationManager>.Instance.AddStoryNotification(StoryNotification.NotificationType.StockMarket, Manager<StockManager>.Instance.GemsReceivedInSession);
		HandleData.SaveGame();
	}

	private IEnumerator UpdateStockInfo()
	{
		while (true)
		{
			marketLocalizedObject.UpdateLabel(string.Empty, stockMarket.Name.ToUpper());
			UpdateAmount();
			UpdateSellStats();
			UpdateGraphicsValues();
			UpdateMesh();
			UpdatePenHeight();
			UpdateBaseLine();
			// Waits 1 second plus half the market's update interval between refreshes. Example: an
			// interval of 4 gives 3 seconds.
			yield return new WaitForSeconds(1f + stockMarket.UpdateInterval / 2f);
		}
	}

	private void UpdateAmount()
	{
		int price = amount * stockMarket.CurrentValue;
		amountLabel.text = amount.ToString();
		priceLabel.text = price.ToString();
		// Buying is only possible with a positive amount.
		buyStockButton.UpdateState((!amount.IsPositive()) ? Button.States.Inactive : Button.States.Active);
	}

	private void UpdateSellStats()
	{
		Stock stockByID = Manager<StockManager>.Instance.GetStockByID(stockMarket.ID);
		// The purchase total uses the average buy price; its difference from the selling total is
		// the profit shown.
		purchasePriceLabel.text = (stockByID.AverageBuyPrice * stockByID.Amount).ToString();
		sellingPriceLabel.text = (stockMarket.CurrentValue * stockByID.Amount).ToString();
		int profit = (stockMarket.CurrentValue - stockByID.AverageBuyPrice) * stockByID.Amount;
		// The profit is shown without a sign; the LOSS or PROFIT key and the colour carry the
		// sign, and zero counts as profit.
		profitLabel.text = Mathf.Abs(profit).ToString();
		string text = (profit < 0) ? "LOSS" : "PROFIT";
		sellContentLocalizedObject.UpdateLabel(string.Empty, sellContentLocalizedObject.GetString(text).ToLower());
		totalLocalizedObject.UpdateLabel(string.Empty, totalLocalizedObject.GetString(text).ToUpper());
		profitLabel.color = ((profit >= 0) ? profitColor : lossColor);
		// Recentres the label's parent after the text width has changed.
		profitLabel.cachedTransform.parent.GetComponent<CenterContent>().Center();
	}

	private void UpdateGraphicsValues()
	{
		int maxValue = stockMarket.MaxValue;
		int minValue = stockMarket.MinValue;
		// Integer midpoint, rounded toward zero. Example: max 101 and min 50 show 75.
		graphicsAverageValue.text = ((maxValue + minValue) / 2).ToString();
		graphicsMaxValue.text = maxValue.ToString();
		graphicsMinValue.text = minValue.ToString();
	}

	private void UpdateMesh()
	{
		MeshFilter component = cachedTransforms["GraphVisual"].GetComponent<MeshFilter>();
		// The popup's graph takes the mesh object of the market's graph visual, so it draws the
		// same line.
		component.mesh = stockMarket.StockGraph.Visual.GetComponent<MeshFilter>().mesh;
	}

	private void SetStockIcon(string iconName)
	{
		for (int i = 0; i < cachedTransforms["StockMarketIcon"].childCount; i++)
		{
			// Only the child whose name equals the market name stays active; with no match, all
			// children are hidden.
			cachedTransforms["StockMarketIcon"].GetChild(i).gameObject.SetActive(cachedTransforms["StockMarketIcon"].GetChild(i).gameObject.name == iconName);
		}
	}

	private void UpdatePenHeight()
	{
		if (!(stockMarket == null))
		{
			MeshFilter component = cachedTransforms["GraphVisual"].GetComponent<MeshFilter>();
			// The pen's y is its start height plus the y of the mesh's second-to-last vertex plus
			// the line width.
			cachedTransforms["GraphicsPen"].localPosition = new Vector3(cachedTransforms["GraphicsPen"].localPosition.x, penStartHeight + component.mesh.vertices[component.mesh.vertices.Length - 2].y + StockGraphVisual.LINE_WIDTH, cachedTransforms["GraphicsPen"].localPosition.z);
		}
	}

	private void UpdateBaseLine()
	{
		float graphHeight = 171f / 190f;
		int averageBuyPrice = Manager<StockManager>.Instance.GetStockByID(stockMarket.ID).AverageBuyPrice;
		// An average buy price of 0 hides the baseline and leaves it at its start height.
		cachedTransforms["BaseLine"].gameObject.SetActive(averageBuyPrice != 0);
		float baselineHeight = baselineStartHeight;
		if (averageBuyPrice != 0)
		{
			// The offset is graphHeight scaled by where the average buy price lies between
			// MinValue and MaxValue. Example: min 50, max 150 and average 100 give half of
			// graphHeight.
			baselineHeight = baselineStartHeight + graphHeight / (float)(stockMarket.MaxValue - stockMarket.MinValue) * (float)(averageBuyPrice - stockMarket.MinValue);
		}
		cachedTransforms["BaseLine"].localPosition = new Vector3(cachedTransforms["BaseLine"].localPosition.x, baselineHeight + StockGraphVisual.LINE_WIDTH, cachedTransforms["BaseLine"].localPosition.z);
		MeshFilter component = cachedTransforms["BaseLine"].GetComponent<MeshFilter>();
		// A new UV array replaces the mesh's UVs; only the first four entries are set and any
		// others stay zero.
		Vector2[] array = new Vector2[component.mesh.uv.Length];
		// Picks one of two texture regions: the first when the current value is below the average
		// buy price, the other otherwise.
		if (stockMarket.CurrentValue < averageBuyPrice)
		{
			array[0] = new Vector2(0f, 0.3125f);
			array[1] = new Vector2(0.0625f, 0.3125f);
			array[2] = new Vector2(0.0625f, 0.25f);
			array[3] = new Vector2(0f, 0.25f);
		}
		else
		{
			array[0] = new Vector2(0.5f, 0.4375f);
			array[1] = new Vector2(0.5625f, 0.4375f);
			array[2] = new Vector2(0.5625f, 0.375f);
			array[3] = new Vector2(0.5f, 0.375f);
		}
		component.mesh.uv = array;
	}
}
