/*
 * Game-wide tuning values, limits, URLs and identifiers, gathered in one static class. const
 * members are copied into the code that uses them at compile time. The public static fields can be
 * reassigned while the game runs, so the toggles and per-day limits declared static are the ones
 * other code can change.
 */
using UnityEngine;
using Steamworks;

public class Constants {

	/// <summary>
	/// Each of these three flags is a mutable static, so it can be switched at runtime; only the
	/// gems flag starts enabled.
	/// </summary>
	public static bool DOUBLE_GEMS_REWARD_ENABLED = true;
	public static bool DOUBLE_PEARLS_REWARD_ENABLED = false;
	public static bool DOUBLE_SPEEDUPS_REWARD_ENABLED = false;

	public const int START_GEMS = 0;
	public const int START_PEARLS = 0;
	public const int START_SPEEDUPS = 0;
	
	public const int PEARLS_GEMS_FACTOR = 250;
	
	public const int MAX_GEMS = 0;
	public const int MAX_PEARLS = 0;
	public const int MAX_SPEEDUPS = 25;

	public const int DOUBLE_REWARD_FACTOR = 2;
				 
	/// <summary>
	/// The world grid is square, 80 by 80.
	/// </summary>
	public const int WORLD_SIZE_WIDTH           = 80; 
	public const int WORLD_SIZE_HEIGHT          = 80;
	
	public const float CATCH_RANGE              = 1.2f;
	public const float CATCH_CONE_ANGLE         = 90;
	
	/// <summary>
	/// The height levels rise from sea 0 through shore 0.02, beach 0.03 and ground 0.5 to cliff
	/// 1.5.
	/// </summary>
	public const float WORLD_SEA_LEVEL          = 0;
	public const float WORLD_SHORE_LEVEL        = 0.02f;
	public const float WORLD_BEACH_LEVEL        = 0.03f;
	public const float WORLD_GROUND_LEVEL       = 0.5f;
	public const float WORLD_CLIFF_LEVEL        = 1.5f;
	
	public const int WORLD_BEACH_LENGTH         = 1;
	public const int WORLD_GROUND_LENGTH        = 1;
	
	public const float WORLD_EXTRA_SEA          = 0.25f;
	
	/// <summary>
	/// A Vector3 cannot be const, so this offset is static readonly: it cannot be reassigned, and
	/// it is built once when the class is first used.
	/// </summary>
	public static readonly Vector3 WORLD_OFFSET_VECTOR = new Vector3(110, 0, 0);
	
	/// <summary>
	/// CAPTURE_MODE, like DELETE_SAVEDATA and SANDBOX_MODE below, starts false and is a mutable
	/// static.
	/// </summary>
	public static bool CAPTURE_MODE = false;
	
	public const float INTERIOR_GROUND_HEIGHT   = 0.5f;
	
	public const float CHARACTER_SKIN_OFFSET   = 0.08f;
	
	
    public static bool DYNAMIC_QUESTS_ENABLED     = true;
	
	public static float FACEBOOK_REQUEST_INTERVAL = 60;

	/// <summary>
	/// The daily speed-up limits are 20 for use and for asking, but 6 for sending.
	/// </summary>
	public static int MAX_SPEED_UPS_PER_DAY = 20;
	public static int MAX_SPEED_UPS_ASKED_PER_DAY = 20;
	public static int MAX_SPEED_UPS_SENT_PER_DAY = 6;
	
	public static int MAX_RANDOM_INSTALLED_FRIENDS = 4;
	
	public static int POPUP_BACKGROUND_DOWNSCALE_RATIO = 64;
	public static int POPUP_BACKGROUND_MINIMUM_SIZE = 32;
	
	public const float DIALOG_EMOTION_DELAY = 0.1f;
	
	/// <summary>
	/// BASE_URL and OPENGRAPH_BASE_URL repeat this host as literals instead of building on DOMAIN,
	/// so changing DOMAIN alone leaves them pointing at the old host.
	/// </summary>
	public const string DOMAIN          		= "http://game-server.example"; 

	/// <summary>
	/// Ends with a slash, unlike OPENGRAPH_BASE_URL below; this matters to any code that appends a
	/// path to either.
	/// </summary>
	public const string BASE_URL        		= "http://game-server.example/CP/PHP/"; 
	public const string OPENGRAPH_BASE_URL 	    = "http://game-server.example/CP/OG"; 

	/// <summary>
	/// Ends with a dot. RetrievePurchaseSKU starts with the same prefix but is its own literal, so
	/// it does not follow changes to this one.
	/// </summary>
	public const string BUNDLE_ID				= "com.syrolorgames.castawayparadise.";

	public static bool DELETE_SAVEDATA = false;
	
	public static bool SANDBOX_MODE = false;

	/// <summary>
	/// The build version in which the mailbox's Facebook button logs out: none, so it never does.
	/// </summary>
	public const BuildProfile.BuildType BUILD_VERSION_NON = BuildProfile.BuildType.None;

	// APPLE
	public const string SHARE_URL       = "http://game-website.example/"; 
	
	// APPLE
	public const string APP_URL         = "itms-apps://itunes.apple.com/app/id723466226";
	
	// APPLE
	public const string FACEBOOK_URL         = "fb://profile/469626583071172";
	public const string FACEBOOK_URL_DIRECT  = "https://www.facebook.com/CastawayParadise";

	public const string FEEDBACK_URL         = "http://support.example/";
	public const string DISCLAIMER_URL		 = "http://support.example/customer/portal/articles/1727053-information-about-vip-subscriptions";
	public const string CORRUPT_SAVE_URL	 = "http://support.example/customer/portal/articles/1855683--ios-there-is-a-problem-with-the-save-game";
	
	public const float TIME_TILL_NEXT_TELEPORT = 2.5f;
	
	
	// Insects
	public const float INSECT_FLYING_OFFSET = 0.04f;
	public const float INSECT_CRAWLING_OFFSET = 0.02f;
	public const int MAX_INSECTS_ACTIVE = 5;
	public const int MAX_INSECTS_ATTEMPTS_PER_DAY = 99;
	
	public const int LAST_CHANCE_COST = 5;
	
	// Fish
	public const int MAX_FISH_ACTIVE = 8;
	public const int MAX_FISH_ATTEMPTS_PER_DAY = 99;
	/// <summary>
	/// Height of the resting bobber above the fishing spot, and how deep a bite pulls it under.
	/// </summary>
	public const float BOBBER_START_Y = 0.02f;
	public const float BOBBER_DIP_HIT = 0.1f;
	
	// Items
	public const int MAX_ITEMS = 15;
	public const int MAX_QUICK_ITEMS = 15;
    public const int MAX_RESOURCES = 9;
	public const int MAX_STORAGE = 0;
		
	public const float QUICK_INVENTORY_ITEMS_VISIBLE = 8f;
	public const float QUICK_EQUIPMENT_ITEMS_VISIBLE = 6f;

	// Quests
	public const int START_NEW_QUEST_EACH_SECONDS = 30;
	public const int WAIT_TIME_AFTER_QUEST = 0;
	public const int MAX_ACTIVE_QUEST_TREES = 3;
	public const int MAX_OBJECTIVES = 6;
	public const int MAX_ACTIVE_STARTER_PACKS = 1;
	public const int NUMBER_OF_NORMAL_QUESTS = 3;
	public const int NUMBER_OF_DYNAMIC_QUESTS = 1;
	public const int UNIQUE_DYNAMIC_QUESTS_ON_A_ROW = 5;
	
	// Chitchats
	public const int UNIQUE_CHITCHATS_ON_A_ROW = 30;
		
	public const int UNIQUE_CHITCHATS_PER_DAY = 5;
	
	// UI
	public const int MAX_BUTTON_FLOATERS = 3;
	public const int MAX_TIMER_FLOATERS = 1;
	
	// Leaderboard
	public const int NUMBER_OF_RANKS = 10;
	
	// Random Plants
	public const int RANDOM_WEED_PER_DAY = 10;
	/// <summary>
	/// Each random spawn group has a per-day count, a spawned cap and an available cap; for weed
	/// these are 10 a day, 15 spawned and 40 available.
	/// </summary>
	public const int MAX_RANDOM_WEED_SPAWNED = 15;
	public const int MAX_RANDOM_WEED_AVAILABLE = 40;
	
	// Random Cobwebs
	public const int RANDOM_COBWEBS_PER_DAY = 2;
	public const int MAX_RANDOM_COBWEBS_SPAWNED = 5;
	public const int MAX_RANDOM_COBWEBS_PER_ROOM = 5;
	
	// Random Stones
	public const int RANDOM_STONES_PER_DAY = 10;
	public const int MAX_RANDOM_STONES_SPAWNED = 10;
	public const int MAX_RANDOM_STONES_AVAILABLE = 25;

	// Random Garbage
	public const int RANDOM_GARBAGE_PER_DAY = 10;
	public const int MAX_RANDOM_GARBAGE_SPAWNED = 10;
	public const int MAX_RANDOM_GARBAGE_AVAILABLE = 20;
	
	// Random Shells
	public const int RANDOM_SHELLS_PER_DAY = 5;
	public const int MAX_RANDOM_SHELLS_SPAWNED = 10;
	public const int MAX_RANDOM_SHELLS_AVAILABLE = 11;
	
	// Advertisement
	public const int REWARDED_VIDEO_SPEEDUPS = 10;
	public const float ADVERTISEMENT_FALLBACK_TIME = 7f;


	// IAP
	public static string RetrievePurchaseSKU =  "com.syrolorgames.castawayparadise.retrievepurchases";
	/// <summary>
	/// Begins with an underscore; like RetrievePurchaseSKU, it is a mutable static string rather
	/// than a const.
	/// </summary>
	public static string IAP_Google_Suffix = "_google";
	
	// Review
	public static int NUMBER_OF_SESSIONS_BEFORE_REVIEW = 3;
	public static int MAX_REVIEW_ATTEMPTS = 1;	
	
	// Digging
	public static int MAX_DIGGING_EVENTS = 2;

	// Steam
	public static int STEAM_PREMIUM_VIP_REWARD = 15;
	public static float STEAM_TRANSACTION_QUERY_TIME = 3f; //query transactions every three secs
	
	// Stamina
	public static float STEAM_STAMINA_REGENERATION_FACTOR = 0.16667f;
}
