/*
 * Tracks a player's holding in one stock market: the amount owned, capped by maxOwnedStocks, and
 * the average price paid. Initialize binds it to a market ID, AddStock buys at the StockManager's
 * current price, RemoveStock sells, and the amount and average are saved while any stock is held.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Stock : SavableHashtable
{
	[SerializeField] private int maxOwnedStocks;

	private int marketID;

	private int averageBuyPrice;
    private int amount;

    public int MarketID
    {
        get{ return marketID; }
    }

    public int AverageBuyPrice
    {
        get{ return averageBuyPrice; }
    }

    public int Amount
    {
        get{ return amount; }
    }

    public int MaxOwnedStocks
    {
        get{ return maxOwnedStocks; }
    }

    public IEnumerator Initialize(StockMarket stockMarket)
    {
        marketID = stockMarket.ID;
        yield break;
    }

    public void AddStock(int amount)
    {

    	if (amount == 0)
    	{
    		return;
    	}

    	// The sign is ignored, and the amount added is cut to the room left under maxOwnedStocks.
    	int absAmount = Mathf.Abs(amount);

    	if (this.amount + absAmount > maxOwnedStocks)
    	{
    		absAmount = maxOwnedStocks - this.amount;
    	}

        int currentPrice = Manager<StockManager>.Instance.GetStockPrice(marketID);
        
        // An average of 0 marks no holdings, so the first buy takes the current price as is.
        if (averageBuyPrice == 0)
        {
            averageBuyPrice = currentPrice;
        }
        else
        {
            // Must run before amount grows: 10 held at 100 plus 5 bought at 130 gives (1000 + 650)
            // / 15 = 110.
            averageBuyPrice = CalcAveragePrice(currentPrice, absAmount);
        }

        this.amount += absAmount;
    }

    public void RemoveStock(int amount)
    {
        if (amount == 0)
        {
            return;
        }

        int absAmount = Mathf.Abs(amount);
        
        // Selling all or more empties the holding and resets the average to 0.
        if (this.amount - absAmount > 0)
        {
            this.amount -= absAmount;
        }
        else
        {
            averageBuyPrice = 0;
            this.amount = 0;
        }
    }

    private int CalcAveragePrice(int buyPrice, int addAmount)
    {
        int ans = 0;

        long total = averageBuyPrice * amount + buyPrice * addAmount;
        long number = Mathf.FloorToInt(total / (amount + addAmount));

        ans = (int)number;

        return ans;
    }

    protected override void SetData()
    {
        amount = HandleData.StringToInt(0, saveData.Get("Amount"));
        averageBuyPrice = HandleData.StringToInt(0, saveData.Get("AverageBuyPrice"));
    }

    public override Hashtable GetData()
    {
        // save the id regardless
        saveData.Set("ID", marketID);
        
        // Amount and average are written only while stock is held, and SetData does not read the
        // saved ID back.
        saveData.SetIf("Amount", amount, amount > 0);
        saveData.SetIf("AverageBuyPrice", averageBuyPrice, amount > 0);

        return base.GetData();
    }
}
