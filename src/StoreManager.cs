/*
 * Holds every configured store and two catalogues, and in Initialize builds availableStores from
 * the stores whose IsAvailable is true. Filling, loading and saving touch only the available
 * stores, while adding items, sorting and clearing reach every store. Saved entries are matched to
 * available stores by ID, so loading before Initialize has filled that list matches nothing.
 */
using UnityEngine;

#region System
using System.Collections;
using System.Collections.Generic;
#endregion

public class StoreManager : Manager<StoreManager>
{
	#region Values
	[SerializeField]
	private List<Store> stores = new List<Store>();
	[SerializeField]
	private CatalogueContent catalogue = new CatalogueContent();
	[SerializeField]
	private CatalogueContent outfits = new CatalogueContent();
	#endregion
	
	#region Private
	#region Global
	private List<Store> availableStores = new List<Store>();
	private ArrayList storeList = new ArrayList();
	#endregion
	#endregion
	
	#region Properties
	#region Global
	public List<Store> Stores
	{
		get { return stores; }
	}

	public CatalogueContent Catalogue
	{
		get { return catalogue; }
	}

	public CatalogueContent Outfits
	{
		get { return outfits; }
	}
	#endregion
	#endregion

	#region Managing
	#region Stores
	public void AddStore( int index )
	{
		//Add store.
		stores.Insert( index, new Store() );
	}
	
	public void RemoveStore( int index )
	{
		//Remove store.
		stores.RemoveAt( index );
	}
	#endregion
	#endregion
	
	#region Setup
	#region Instance
	public override void Initialize()
	{
		//Base.
		base.Initialize();
		
		//Get available stores.
		stores.HandleAction( s => s.IsAvailable, s => availableStores.Add( s ) );
	}
	#endregion
	#endregion

	#region Unlocks
	/// <summary>
	/// Both catalogues need an entry with Id ThemeStorefront, because Find returns null otherwise
	/// and the chained call throws. The catalogue adds the theme under the Items filter and outfits
	/// adds it under the Outfits filter.
	/// </summary>
	public void UnlockTheme( ItemInformationData.Themes theme )
	{
		catalogue.Content.Find( c => c.Id == "ThemeStorefront" ).StoreFront.Sets.AddTheme( theme, CatalogueStoreFrontSet.ThemeFilters.Items );
		outfits.Content.Find( c => c.Id == "ThemeStorefront" ).StoreFront.Sets.AddTheme( theme, CatalogueStoreFrontSet.ThemeFilters.Outfits );
	}
	#endregion
	
	#region Filling
	public override void NewGame()
	{
		FillStores( World3D.Worlds.World );
		
		base.NewGame();
	}
	
	/// <summary>
	/// Only stores in the given world that are not filled yet get filled, so a repeat call skips
	/// stores already done. The game is saved afterwards even when nothing was filled.
	/// </summary>
	public void FillStores( World3D.Worlds world = World3D.Worlds.World )
	{
		//Fill available stores.
		availableStores.HandleAction( s => !s.StoreFilled && s.World == world, s => s.FillStore() );
		
		//Save.
		HandleData.SaveGame();
	}
	#endregion

	#region Item Management
	/// <summary>
	/// Each store gets its own copy of the category list, so a store changing its list leaves the
	/// other stores and the caller's list untouched.
	/// </summary>
	public void AddItem( Item item, List<string> categories )
	{
		//Iterate through stores.
		stores.HandleAction( s => s.AddItem( item, new List<string>( categories ) ) );
	}

	public void SortDictionary()
	{
		//Iterate through stores.
		stores.HandleAction( s => s.SortDictionary() );
	}
	#endregion
	
	#region Data
	#region List
	protected override void SetData()
	{
		SetList( saveData.GetArrayList( "Stores" ) );
	}
	
	private void SetList( ArrayList _storeList )
	{
		storeList = _storeList;
		
		//Iterate through if not null.
		foreach ( object _store in storeList )
		{
			//Get data.
			Hashtable data = _store.ToHashtable();
			
			//Get store.
			Store store = availableStores.Find( s => s.ID == data.Get( "ID" ) );
			
			if ( store != null ) store.SetData( data );
		}
	}
	
	public override void GetData( Hashtable data )
	{
		ArrayList list = GetList();
		saveData.SetIf( "Stores", list, list.IsFilled() );
		
		base.GetData( data );
	}
	
	/// <summary>
	/// Stores whose GetData returns null are left out. storeList is the list object taken in at
	/// load, cleared here and reused.
	/// </summary>
	private ArrayList GetList()
	{
		storeList.Clear();
		
		for ( int i=0; i < availableStores.Count; i++ )
		{
			//Get data.
			Hashtable data = availableStores[ i ].GetData();
			
			//Add data if valid.
			if ( data != null ) storeList.Add( data );
		}
		
		return storeList;
	}
	#endregion
	#endregion
	
	#region Clearing
	public override void Clear()
	{
		//Clear data.
		stores.HandleAction( s => s.Clear() );
	}
	#endregion
}
