using UnityEngine;

#region System
using System.Collections;
using System.Collections.Generic;
#endregion

/// <summary>
/// Singleton manager that picks and times starter-pack offers. At most one pack is active at a
/// time, and a pack is only offered while none is active.
/// </summary>
public class StarterPackManager : Manager<StarterPackManager>
{
	#region Values
	[SerializeField]
	private List<StarterPack> starterPacks = new List<StarterPack>();
	private List<StarterPack> activeStarterPacks = new List<StarterPack>();
	#endregion

	#region Index Values
	[SerializeField]
	private int selectedStarterPack = 0;
	private ArrayList starterPackList = new ArrayList();
	#endregion

	#region Names
	/// <summary>
	/// Cached label array, rebuilt only when its length no longer matches the pack count.
	/// </summary>
	private string[] starterPackNames;
	#endregion

	#region Availability Values
	private int availableStarterPacks = 0;
	#endregion
	
	#region Variables
	[SerializeField]
	private int adTimeLimit = 5 * 60;
	private string lastAdStarterPackDate = string.Empty;
	#endregion
	
	#region Properties
	public List<StarterPack> StarterPacks
	{
		get { return starterPacks; }
	}
	
	public int SelectedStarterPack
	{
		get { return selectedStarterPack; }
		set { selectedStarterPack = value; }
	}
	
	public string[] StarterPackNames
	{
		get
		{
			//Create new array if needed.
			if ( starterPackNames == null || starterPackNames.Length != starterPacks.Count ) starterPackNames = new string[starterPacks.Count];
			
			//Iterate through list.
			for ( int i=0; i < starterPacks.Count; i++ ) starterPackNames[i] = ( ( i + 1 ) + ") " + starterPacks[i].Title );

			//Return.
			return starterPackNames;
		}
	}

	public List<StarterPack> ActiveStarterPacks
	{
		get { return activeStarterPacks; }
	}

	/// <summary>
	/// Largest PreviousTierIndex across all packs. Returns 0 when the list is empty or every index
	/// is 0 or below.
	/// </summary>
	public int HighestTier
	{
		get
		{
			int highestTierIndex = 0;
			foreach ( StarterPack starterPack in starterPacks ) if ( starterPack.PreviousTierIndex > highestTierIndex ) highestTierIndex = starterPack.PreviousTierIndex;
			return highestTierIndex;
		}
	}
	#endregion

	#region Managing
	/// <summary>
	/// Shows the first store pack that was scheduled but never opened; opening its popup starts the
	/// offer's clock and puts it on the HUD.
	/// </summary>
	public void OpenNewStarterPack()
	{
		StarterPack starterPack = activeStarterPacks.Find(s => s.IsNewStarterPack && s.PackType == StarterPack.PackTypes.Store);

		if (starterPack != null)
		{
			(Manager<MenuManager>.Instance.Get<Popup>("StarterPackPopup") as StarterPackPopup).StarterPack = starterPack;
			Manager<MenuManager>.Instance.Set<Popup>("StarterPackPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
		}
	}

	public int AdTimeLimit
	{
		get { return adTimeLimit; }
		set { adTimeLimit = value; }
	}

	public void OpenNewAdStarterPack()
	{
	}
	
	/// <summary>
	/// Inserting shifts every later pack up by one, so indexes held from before the insert point
	/// one slot too low.
	/// </summary>
	public void AddStarterPack( int index )
	{
		//Add starter pack.
		starterPacks.Insert( index, new StarterPack() );
        
		//Set index.
		selectedStarterPack = index;
	}
	
	/// <summary>
	/// Matches on the saved "ID". Saved entries whose ID no longer exists among the packs are
	/// dropped without notice.
	/// </summary>
	public void SetStarterPack( Hashtable data )
	{
		//Get starter pack.
		StarterPack starterPack = starterPacks.Find( p => p.ID == data.Get( "ID" ) );
		
		//It is valid?
		if ( starterPack != null ) starterPack.SetData( data );
	}
	
	/// <summary>
	/// Only moves the selection when the removed pack was the last one. Removing index 3 from 4
	/// packs selects index 2.
	/// </summary>
	public void RemoveStarterPack( int index )
	{
		//Remove starter pack.
		starterPacks.RemoveAt( index );
		
		//Highest index?
		if ( index >= starterPacks.Count ) selectedStarterPack = ( index - 1 ).Min( 0 );
	}

	public void UpdateStarterPacks()
	{
		// Only store-type packs count. HandleStarterPacks reads this count, so a zero here stops
		// automatic offers.
		availableStarterPacks = starterPacks.FindAll( s => s.IsAvailable( StarterPack.PackTypes.Store ) ).Count;
	}

	/// <summary>
	/// With no id, a random available store pack is chosen. The pack goes live at once, inside
	/// AddEvent, whose new starter-pack event calls ActivateStarterPack as it is set up.
	/// </summary>
	public void StartStarterPack( string id = null )
	{
		//Is there already an active starter pack?
		if ( activeStarterPacks.Count >= Constants.MAX_ACTIVE_STARTER_PACKS ) return;

		//Get starter pack.
		StarterPack starterPack = string.IsNullOrEmpty( id ) ? starterPacks.FindAll( p => p.IsAvailable( StarterPack.PackTypes.Store ) ).RandomEntry() : starterPacks.Find( p => p.ID == id );

		//Is it valid?
		if ( starterPack != null ) Manager<EventManager>.Instance.AddEvent( TimeData.DateAndTime, starterPack.Duration * 60, TimeEvent.TimeEventTypes.StarterPack, starterPack.ID );
	}

	public void ActivateStarterPack( string id, TimeEvent timeEvent )
	{
		//Get starter pack.
		StarterPack starterPack = starterPacks.Find( p => p.ID == id );

		//It is valid?
		if ( starterPack != null ) {

			//Setup purchases.
			starterPack.CurrentPurchase = Manager<InAppPurchaseManager>.Instance.InAppPurchases[ "com.gartevia.castawayparadise.starter_pack_tier" + starterPack.CurrentTierIndex ];
			// Both tier indexes must map to a registered purchase product, because the lookup is
			// by key.
			starterPack.PreviousPurchase = Manager<InAppPurchaseManager>.Instance.InAppPurchases[ "com.gartevia.castawayparadise.starter_pack_tier" + starterPack.PreviousTierIndex ];

			//Activate starter pack.
			starterPack.Activate( timeEvent );

			//Add starter pack.
			activeStarterPacks.Add( starterPack );

			//Update starter packs.
			Manager<MenuManager>.Instance.InGameMenu.UpdateStarterPacks();
		}
	}

	public void DeactivateStarterPack( string id )
	{
		//Get starter pack.
		StarterPack starterPack = starterPacks.Find( p => p.ID == id );

		//It is valid?
		if ( starterPack != null ) {

			//DeActivate starter pack.
			starterPack.Deactivate();
			
			//Remove starter pack.
			activeStarterPacks.SafelyRemove( starterPack );

			//Update starter packs.
			Manager<MenuManager>.Instance.InGameMenu.UpdateStarterPacks();
		}

		// Runs even when the id was not found, so the availability count is always refreshed after
		// a deactivation attempt.
		UpdateStarterPacks();
	}
	#endregion

	#region Updating
	private void Update()
	{
		// Polled every frame. StartStarterPack is cheap to call because it returns at once while a
		// pack is active.
		HandleStarterPacks();
	}
	#endregion

	#region Updating
	public void HandleStarterPacks()
	{
		// No offers during the intro tutorial, when no store pack is available, or while one is
		// already running.
		if ( Manager<TutorialManager>.Instance.IntroTutorial ||
		   !availableStarterPacks.IsPositive() ||
		   !activeStarterPacks.IsEmpty() ) return;

		// Only one pack can be active at a time, so a new one is scheduled only when the active
		// list is empty.
		StartStarterPack();
	}
	#endregion

	#region Data
	protected override void SetData()
	{
		SetList( saveData.GetArrayList( "StarterPacks" ) );
	}
	
	private void SetList( ArrayList _starterPackList )
	{
		
		// Keeps the loaded list so GetList can reuse it. GetList clears this same instance before
		// refilling it.
		starterPackList = _starterPackList;
		
		//Iterate through if not null.
		foreach ( object _starterPack in starterPackList ) SetStarterPack( _starterPack.ToHashtable() );
	}
	
	public override void GetData( Hashtable data )
	{
		saveData.Set( "StarterPacks", GetList() );
		base.GetData( data );
	}
	
	private ArrayList GetList()
	{
		// Reuses the loaded ArrayList, so anything still holding the loaded list sees it cleared.
		starterPackList.Clear();
		
		for ( int i=0; i < starterPacks.Count; i++ ) {
			
			Hashtable data = starterPacks[i].GetData();
			
			// Packs that return null data are left out of the save.
			if ( data != null ) starterPackList.Add( data );
		}
		
		return starterPackList;
	}
	#endregion
}
