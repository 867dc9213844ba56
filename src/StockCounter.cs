/*
 * When read, selects the counter's stock market by ID, then opens the stock market popup.
 */
using UnityEngine;

public class StockCounter : Entity
{
    public int stockMarketID;

    public override void Read()
    {
        Manager<StockManager>.Instance.SelectMarket(stockMarketID);
        Manager<MenuManager>.Instance.Set<Popup>("StockMarketPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
    }
}
