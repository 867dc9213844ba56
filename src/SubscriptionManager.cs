/*
 * Tracks whether the player is subscribed, either monthly with start and end dates or for life
 * (optionally as a premium lifetime), and holds the instant and weekly reward setups.
 * HandleSubscribed applies a purchase: it extends the monthly end date or sets the lifetime flags,
 * refreshes the web dropdown and the NPCs, moves the player house to its final stage, and starts
 * the reward coroutine, which ends by saving. SetData rebuilds the subscribed flag from the saved
 * flags and dates. GetData writes most values only when they differ from their load defaults.
 */
using UnityEngine;

#region System
using System;
using System.Collections;
using System.Collections.Generic;
#endregion

public class SubscriptionManager : Manager<SubscriptionManager> 
{
	#region Values
	[SerializeField]
	private List<Subscription> subscriptions = new List<Subscription>();
	[SerializeField]
	private SubscriptionInstantReward instantReward = new SubscriptionInstantReward();
	[SerializeField]
	private SubscriptionWeeklyRewards weeklyRewards = new SubscriptionWeeklyRewards();

	/// <summary>
	/// These hold date strings from TimeData.DateAndTime or DateTime.ToString and are read back
	/// with DateTime.Parse; an empty string means there is no monthly period.
	/// </summary>
	private string subscriptionStartedDate = string.Empty;
	private string subscriptionEndDate = string.Empty;
	/// <summary>
	/// Stays true until the reward coroutine finishes, and is forced to false on load whenever the
	/// player is subscribed.
	/// </summary>
	private bool firstSubscription = true;
	#endregion
	
	#region Index Values
	[SerializeField]
	private int selectedSubscription = 0;
	#endregion
	
	#region Names
	private string[] subscriptionNames;
	#endregion

	#region Availability Values
	private bool isSubscribed = false;
	private bool isPremiumLifeTimeSubscription = false;
	private bool lifeTimeSubscription = false;
	#endregion

	#region Properties
	public List<Subscription> Subscriptions
	{
		get { return subscriptions; }
	}

	public SubscriptionInstantReward InstantReward
	{
		get { return instantReward; }
	}

	public SubscriptionWeeklyRewards WeeklyRewards
	{
		get { return weeklyRewards; }
	}

	public int SelectedSubscription
	{
		get { return selectedSubscription; }
		set { selectedSubscription = value; }
	}
	
	/// <summary>
	/// Labels are rebuilt on every read as "1) ID", "2) ID" and so on; the array is reallocated
	/// only when the count changes.
	/// </summary>
	public string[] SubscriptionNames
	{
		get
		{
			//Create new array if needed.
			if ( subscriptionNames == null || subscriptionNames.Length != subscriptions.Count ) subscriptionNames = new string[subscriptions.Count];
			
			//Iterate through list.
			for ( int i=0; i < subscriptions.Count; i++ ) subscriptionNames[i] = ( ( i + 1 ) + ") " + subscriptions[i].ID );
			
			//Return.
			return subscriptionNames;
		}
	}

	public bool IsSubscribed
	{
		get { return isSubscribed; }
		set { isSubscribed = value; }
	}

	public bool IsPremiumLifeTimeSubscription
	{
		get { return isPremiumLifeTimeSubscription; }
		set { isPremiumLifeTimeSubscription = value; }
	}

	public bool LifeTimeSubscription
	{
		get { return lifeTimeSubscription; }
	}

	/// <summary>
	/// Lifetime gives an empty string. Otherwise subscriptionEndDate must hold a date that parses,
	/// because DateTime.Parse throws on the empty string left when no monthly period is active. The
	/// month is shifted down by one to index Date.Months.
	/// </summary>
	public string SubscriptionEndDateFormatted
	{
		get
		{
			//Return if no end date.
			if ( lifeTimeSubscription ) return string.Empty;

			DateTime date = DateTime.Parse( subscriptionEndDate );
			return (Date.Months)( date.Month - 1 ) + " " + date.Day + " - " + date.Year;
		}
	}

	public bool FirstSubscription
	{
		get { return firstSubscription; }
	}
	#endregion

	#region Managing
	public void AddSubscription( int index )
	{
		//Add subscription.
		subscriptions.Insert( index, new Subscription() );

		//Set index.
		selectedSubscription = index;
	}
	
	public void RemoveSubscription( int index )
	{
		//Remove subscription.
		subscriptions.RemoveAt( index );
		
		//Highest index?
		if ( index >= subscriptions.Count ) selectedSubscription = ( index - 1 ).Min( 0 );
	}

	/// <summary>
	/// Sets isSubscribed for any type; only PerMonth and LifeTime change dates or lifetime flags
	/// before the shared refresh, unlock and reward steps run.
	/// </summary>
	public void HandleSubscribed( Subscription subscription, bool isPremiumLifeTimeSubscription = false )
	{
		//Setup subscription start.
		isSubscribed = true;
		
		if ( subscription.SubscriptionType == Subscription.SubscriptionTypes.PerMonth ) {

			//Setup subscription start.
			if ( string.IsNullOrEmpty( subscriptionStartedDate ) ) subscriptionStartedDate = TimeData.DateAndTime;

			//Setup subscription end.
			DateTime currentEndDate = ( string.IsNullOrEmpty( subscriptionEndDate ) ) ? TimeData.LocalTime : DateTime.Parse( subscriptionEndDate );
			// A renewal extends from the existing end date, so periods stack; with no end date the
			// period starts from local time. The start date is set only the first time.
			DateTime newEndDate = currentEndDate.AddMonths( subscription.Length );
			// AddMonths clamps the day to the target month's length, and when that changed the day
			// the difference is added back. From the 31st, one month into a 30-day month gives the
			// 30th, and adding the 1-day difference moves it to the 1st of the month after.
			subscriptionEndDate = ( newEndDate.Day != currentEndDate.Day ) ? newEndDate.AddDays( currentEndDate.Day - newEndDate.Day ).ToString() : newEndDate.ToString();
		
		} else if ( subscription.SubscriptionType == Subscription.SubscriptionTypes.LifeTime ) {

			//Setup premium subscription.
			this.isPremiumLifeTimeSubscription = isPremiumLifeTimeSubscription;

			//Setup subscription start.
			lifeTimeSubscription = true;
		}

		Manager<WebManager>.Instance.UpdateDropdown();

		HandleUnlocks();
		Manager<GameManager>.Instance.UpdateNPCs();

		//Handle rewards.
		StartCoroutine( HandleRewards( subscription ) );
	}

	/// <summary>
	/// If the player house is not at its last stage, its current stage objects are hidden. Its door
	/// is removed from the player's colliding entities only when both stage children have a Door
	/// child. StageIndex is then set to the second-to-last index (3 with 5 stages) before
	/// Upgrade(false) runs. Note signs on all structure objects are refreshed in both cases.
	/// </summary>
	private void HandleUnlocks()
	{
		//Get player house.
		Structure playerHouse = Manager<GameManager>.Instance.StructureSystem.PlayerHouse;

		//Remove current stage.
		if ( !playerHouse.LastStage ) {

			//Disable structure if enabled.
			if ( playerHouse.CurrentStage.StructureChild != null ) playerHouse.CurrentStage.StructureChild.gameObject.SetActive( false );

			//Disable in progress structure if enabled.
			if ( playerHouse.CurrentStage.StructureInProgressChild != null ) playerHouse.CurrentStage.StructureInProgressChild.gameObject.SetActive( false );

			//Remove door if needed.
			if ( playerHouse.CurrentStage.StructureInProgressChild != null && playerHouse.CurrentStage.StructureInProgressChild.FindChild( "Door" ) != null && playerHouse.CurrentStage.StructureChild != null && playerHouse.CurrentStage.StructureChild.FindChild( "Door" ) != null ) Manager<GameManager>.Instance.Player.CollidingEntities.SafelyRemove( playerHouse.CurrentStage.StructureChild.FindChild( "Door" ).GetComponent<Door>() );
			
			//Skip to last stage.
			playerHouse.StageIndex = playerHouse.Data.Stages.Count - 2;
			
			//Progress structure.
			playerHouse.Upgrade( false );
		}

		//Update note signs.
		Manager<GameManager>.Instance.StructureSystem.Objects.HandleAction( o => o.UpdateNoteSign() );
	}

	/// <summary>
	/// Pearls are granted first. The coroutine then waits for the instant-reward popup coroutine,
	/// runs the weekly rewards and polls each frame until the weekly-reward popup is disabled. Only
	/// after that is firstSubscription cleared, the inventory start tab set and the game saved.
	/// </summary>
	private IEnumerator HandleRewards( Subscription subscription )
	{
		//Handle pearls.
		if ( subscription.PearlReward.IsPositive() ) Manager<DataManager>.Instance.PlayerData.Currency.Pearls.Add( subscription.PearlReward );

		//Handle instant rewards.
		yield return StartCoroutine( HandlePopup( "SubscriptionInstantRewardPopup" ) );

		//Handle weekly rewards.
		weeklyRewards.HandleWeeklyRewards( true );

		//Handle popup.
		Popup currentPopup = Manager<MenuManager>.Instance.Get<Popup>( "SubscriptionWeeklyRewardPopup" );
		while ( currentPopup.Enabled ) yield return new WaitForSeconds( Time.deltaTime );

		//First subscription done.
		firstSubscription = false;

		//Display subscription tab.
		InventoryPopup inventoryPopup = Manager<MenuManager>.Instance.Get<Popup>( "InventoryPopup" ) as InventoryPopup;
		inventoryPopup.StartTab = InventoryPopup.TabPaths.SubscriptionTab;

		//Save.
		HandleData.SaveGame();
	}
	#endregion

	#region Data
	/// <summary>
	/// Missing keys read as false for both lifetime flags. For a monthly record, isSubscribed is
	/// recomputed only when both dates are present; otherwise it keeps its current value.
	/// </summary>
	protected override void SetData()
	{
		//Setup whether or not this is a lifetime subscription.
		lifeTimeSubscription = HandleData.StringToBool( false, saveData.Get( "LifeTimeSubscription" ) );

		//Handle premium lifetime.
		isPremiumLifeTimeSubscription = HandleData.StringToBool( false, saveData.Get( "IsPremiumLifeTimeSubscription" ) );
		
		//Setup checking for subscription.
		if ( !lifeTimeSubscription ) {

			//Setup subscription dates.
			subscriptionStartedDate = saveData.Get( "SubscriptionStartedDate" );
			subscriptionEndDate = saveData.Get( "SubscriptionEndDate" );

			//Check subscription.
			if ( !string.IsNullOrEmpty( subscriptionStartedDate ) && !string.IsNullOrEmpty( subscriptionEndDate ) ) isSubscribed = TimeData.IsWithinDates( subscriptionStartedDate, subscriptionEndDate );

		} else {
			// A lifetime record counts as subscribed whether or not it is premium.
			if ( isPremiumLifeTimeSubscription ) isSubscribed = true;

			//Setup is subscribed.
			else isSubscribed = true;
		}

		//Is the first subscription?
		firstSubscription = ( isSubscribed ) ? false : HandleData.StringToBool( true, saveData.Get( "FirstSubscription" ) );

		//Add to weekly rewards.
		if ( isSubscribed ) weeklyRewards.SetData( saveData.GetHashtable( "WeeklyRewards" ) );

		//Else remove.
		else {
			// The dates are cleared when the player is not subscribed, so the next
			// HandleSubscribed starts a fresh period from local time instead of extending an
			// expired end date.
			subscriptionStartedDate = string.Empty;
			subscriptionEndDate = string.Empty;
		}
	}
	
	public override void GetData( Hashtable data )
	{
		// FirstSubscription is stored only when false, because a missing key loads as true.
		saveData.SetIf( "FirstSubscription", firstSubscription, !firstSubscription );
		saveData.SetIf( "LifeTimeSubscription", lifeTimeSubscription, lifeTimeSubscription );
		// The dates are not written for lifetime subscriptions, which matches SetData not reading
		// them in that case.
		saveData.SetIf( "SubscriptionStartedDate", subscriptionStartedDate, !lifeTimeSubscription && !string.IsNullOrEmpty( subscriptionStartedDate ) );
		saveData.SetIf( "SubscriptionEndDate", subscriptionEndDate, !lifeTimeSubscription && !string.IsNullOrEmpty( subscriptionEndDate ) );
		saveData.SetIf( "IsPremiumLifeTimeSubscription", isPremiumLifeTimeSubscription, isPremiumLifeTimeSubscription );
		saveData.Set( "WeeklyRewards", weeklyRewards.GetData() );
		
		base.GetData( data );
	}
	#endregion

	#region Helpers
	#region Premium
	/// <summary>
	/// Does nothing once a lifetime subscription exists. The premium plan is the lifetime
	/// subscription whose ID contains PREMIUM.
	/// </summary>
	public void HandlePremiumSubscription()
    {
		//Not subscribed.
		if ( !lifeTimeSubscription ) {

			//Handle premium lifetime subscription.
			Subscription subscription = Subscriptions.Find( s => s.SubscriptionType == Subscription.SubscriptionTypes.LifeTime && s.ID.Contains( "PREMIUM" ) );
			if ( subscription != null ) HandleSubscribed( subscription, true );
			// This runs whether or not a premium subscription was found.
			Manager<AchievementsManager>.Instance.HandleVIPUnlocked();
        }
    }
	#endregion
	#endregion
}
