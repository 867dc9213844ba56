/*
 * Keeps the stock markets set up on the component and the stocks registered against them, and
 * saves and restores both. Awake starts an initialize coroutine and an update coroutine for every
 * market, and AddStockToList starts an initialize coroutine for each newly added stock. Loading
 * applies saved entries by ID onto objects already in the lists and ignores unknown IDs.
 * CheckLastSaveDate then re-randomizes market values from the time since the last save, and
 * GetData writes both lists into saveData before the base call.
 */
using UnityEngine;

#region System
using System;
using System.Collections;
using System.Collections.Generic;
#endregion

public class StockManager : Manager<StockManager>
{
	#region Properties
	public List<StockMarket> stockMarkets = new List<StockMarket>();
	private List<Stock> stocks = new List<Stock>();
	
	private int selectedMarket;
	public int SelectedMarket { get { return selectedMarket; } }

	private int gemsReceivedInSession = 0;
	public int GemsReceivedInSession { get { return gemsReceivedInSession; } set { gemsReceivedInSession = value; } }
	#endregion

	#region Values
	private ArrayList stockMarketData = new ArrayList();
	private ArrayList stockData = new ArrayList();
	#endregion

	#region Initialization
	// Use this for initialization
	private void Awake()
	{
		// -1 marks that no market is chosen; SelectMarket only replaces it with an ID that exists.
		selectedMarket = -1;
		
		//Iterate through list.
		foreach ( StockMarket stockMarket in stockMarkets )
		{
			StartCoroutine( stockMarket.Initialize() );
			StartCoroutine( stockMarket.UpdateMarket() );
		}
	}
	#endregion

	#region Setup
	/// <summary>
	/// Returns true and starts the stock's initialization only the first time a stock is added;
	/// adding one already in the list does nothing and returns false.
	/// </summary>
	public bool AddStockToList( StockMarket stockMarket, Stock stock )
	{
		
		//Does stock already exist?
		if ( !stocks.Contains( stock ) )
		{
			stocks.Add( stock );
			StartCoroutine( stock.Initialize( stockMarket ) );
			return true;
		}
		
		//It exists already.
		return false;
	}
	#endregion
	
	#region Helpers
	public bool StockExists( int id )
	{
		if ( GetStockByID( id ) == null ) return false;
		return true;
	}
	
	/// <summary>
	/// The id is compared with each stock's MarketID value; the first match wins and null means no
	/// match.
	/// </summary>
	public Stock GetStockByID( int id )
	{
		//Is list null?
		if ( stocks == null ) return null;
		
		//Iterate through items.
		foreach ( Stock stock in stocks ) if ( stock.MarketID == id ) return stock;
		
		return null;
	}
	
	/// <summary>
	/// The id names a market, not a stock; the result is that market's CurrentValue, or -1 when no
	/// market has the id.
	/// </summary>
	public int GetStockPrice( int id )
	{
		int price = -1;
		StockMarket stock = GetStockMarketByID( id );
		if ( stock != null ) price = stock.CurrentValue;
		return price;
	}
	
	public bool StockMarketExists( int id )
	{
		if ( GetStockMarketByID( id ) == null ) return false;
		return true;
	}
	
	public StockMarket GetStockMarketByID( int id )
	{
		//Is list null?
		if ( stockMarkets == null ) return null;
		
		//Iterate through items.
		foreach ( StockMarket stockMarket in stockMarkets ) if ( stockMarket.ID == id ) return stockMarket;
		
		return null;
	}

	/// <summary>
	/// Both sides are lowered before comparing, so matching ignores case; a null name throws.
	/// </summary>
	public StockMarket GetStockMarketByName( string name )
	{
		//Is list null?
		if ( stockMarkets == null ) return null;
		
		//Iterate through items.
		foreach ( StockMarket stockMarket in stockMarkets ) if ( stockMarket.Name.ToLower() == name.ToLower() ) return stockMarket;
		
		return null;
	}
	#endregion

	#region Shop
	public void SelectMarket( int id )
	{
		if ( StockMarketExists( id ) ) selectedMarket = id;
	}
	#endregion
	
	#region Data
	#region Individual
	private void SetStock( Hashtable data )
	{
		Stock stock = GetStockByID( HandleData.StringToInt( -1, data.Get( "ID" ) ) );
		if ( stock != null ) stock.SetData( data );
	}
	
	private void SetStockMarket( Hashtable data )
	{
		StockMarket stockMarket = GetStockMarketByID( HandleData.StringToInt( -1, data.Get( "ID" ) ) );
		if ( stockMarket != null ) stockMarket.SetData( data );
	}
	
	/// <summary>
	/// An empty date means there was no earlier save, so each market is randomized with 0.
	/// Otherwise the minutes since the save are rounded and, per market, the count is
	/// floor((LastValues.Length × UpdateInterval − minutes × 60) / UpdateInterval). With 10 stored
	/// values, an interval of 60 and 3 minutes gone, that is (600 − 180) / 60 = 7; with 20 minutes
	/// gone it is −10. DateTime.Parse throws if the string cannot be parsed.
	/// </summary>
	private void CheckLastSaveDate( string lastSaveDate )
	{

		//Empty save?
		if ( lastSaveDate == string.Empty ) {
			stockMarkets.ForEach( s => s.RandomizeValues( 0 ) );
			return;
		}

		//Parse last save date.
		DateTime lastSaveDateTime = DateTime.Parse( lastSaveDate );

		//Calculate minutes.
		int minutes = Mathf.RoundToInt( ( (float)( DateTime.Now - lastSaveDateTime ).TotalMinutes ) );

		//Update stock markets to last time.
		foreach ( StockMarket stockMarket in stockMarkets ) {

			//Calculate.
			int elapsedMarketUpdates = Mathf.FloorToInt( ( stockMarket.LastValues.Length * stockMarket.UpdateInterval - minutes * 60f ) / stockMarket.UpdateInterval );

			//Randomize.
			stockMarket.RandomizeValues( elapsedMarketUpdates );
		}
	}
	#endregion
	
	#region List
	public override void NewGame()
	{
		//Set data.
		SetData();

		base.NewGame();
	}

	/// <summary>
	/// Stocks load before markets, and both load before CheckLastSaveDate, so the randomizing runs
	/// on markets that already hold their saved data.
	/// </summary>
	protected override void SetData()
	{
		SetStockList( saveData.GetArrayList( "Stocks" ) );
		SetStockMarketList( saveData.GetArrayList( "StockMarkets" ) );

		CheckLastSaveDate( HandleData.LastSaveDate );
	}
	
	private void SetStockList( ArrayList stocks )
	{
		// The list taken from saveData is kept here, and GetStockList later clears and refills
		// this same list object on save.
		stockData = stocks;
		
		//Iterate through if not null.
		foreach ( object data in stockData ) SetStock( data.ToHashtable() );
	}
	
	private void SetStockMarketList( ArrayList stockMarkets )
	{
		stockMarketData = stockMarkets;
		
		//Iterate through if not null.
		foreach ( object data in stockMarketData ) SetStockMarket( data.ToHashtable() );
	}
	
	public override void GetData( Hashtable data )
	{
		saveData.Set( "Stocks", GetStockList() );
		saveData.Set( "StockMarkets", GetStockMarketList() );		
		base.GetData( data );
	}
	
	private ArrayList GetStockList()
	{
		stockData.Clear();
		
		for ( int i=0; i < stocks.Count; i++ ) stockData.Set( i, stocks[ i ].GetData() );
		
		return stockData;
	}
	
	private ArrayList GetStockMarketList()
	{
		stockMarketData.Clear();
		
		for ( int i=0; i < stockMarkets.Count; i++ ) stockMarketData.Set( i, stockMarkets[ i ].GetData() );
		
		return stockMarketData;
	}
	#endregion
	#endregion
}
