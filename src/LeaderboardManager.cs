/*
 * Keeps the best local value for each collectable, keyed by type and id, and turns it into a Steam
 * leaderboard score scaled by 100. The first time an id is used, its Steam leaderboard handle is
 * looked up or created and cached in steamLeaderboards. The upload then runs from the lookup
 * callback. Each finished upload and each report callback asks an open caught-item popup to reload
 * its scores. Records move to and from the save table through GetData and SetData. GetGoogleLBID
 * maps the same ids onto Google Play leaderboard ids.
 */
using Ext = Prime31.P31RestKit.Ext;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Parse;
using Steamworks;

public class LeaderboardManager : Manager<LeaderboardManager>
{
	/// <summary>
	/// Maps a leaderboard name to the Steam handle that FindOrCreateLeaderboard returned. A name
	/// appears here only after its lookup callback has run, and UpdateLeaderboard uploads directly
	/// only for names found here.
	/// </summary>
	private readonly Dictionary<string, SteamLeaderboard_t> steamLeaderboards;
	/// <summary>
	/// Best value per key of the form "Type_id"; this map is the only data written to the save
	/// table.
	/// </summary>
	private Dictionary<string, float> localRecords;

	private Action<LeaderboardManager> postponedAction;
	private string lastLeaderBoardId;

	private GPLeaderBoard loadedLeaderBoard;

	public LeaderboardManager()
	{
		steamLeaderboards = new Dictionary<string, SteamLeaderboard_t>();
		localRecords = new Dictionary<string, float>();

		// Keys are the lowercase "leaderboard_" names that GetGoogleLBID builds; the achievement
		// and app entries can never be reached from a record id.
		googleLeaderboards = new Dictionary<string, string>()
		{
			{ "app_id", "YOUR_GOOGLE_PLAY_APP_ID" },

			{ "achievement_level_1", "CgkI4-eshvAGEAIQcw"},
			{ "achievement_level_2", "CgkI4-eshvAGEAIQdA"},
			{ "achievement_level_3", "CgkI4-eshvAGEAIQdQ"},
			{ "achievement_level_4", "CgkI4-eshvAGEAIQdg"},
			{ "achievement_level_5", "CgkI4-eshvAGEAIQdw"},

			{ "leaderboard_banner_fish", "CgkI4-eshvAGEAIQLg"},
			{ "leaderboard_bicolor_angel_fish", "CgkI4-eshvAGEAIQLw"},
			{ "leaderboard_black_white_wrasse", "CgkI4-eshvAGEAIQMA"},
			{ "leaderboard_blue_flying_squid", "CgkI4-eshvAGEAIQMQ"},
			{ "leaderboard_blue_striped_box_fish", "CgkI4-eshvAGEAIQMg"},
			{ "leaderboard_bullethead_parrotfish", "CgkI4-eshvAGEAIQMw"},
			{ "leaderboard_purple_queen", "CgkI4-eshvAGEAIQNA"},
			{ "leaderboard_rainbow_trout", "CgkI4-eshvAGEAIQNQ"},
			{ "leaderboard_coris_wrasse", "CgkI4-eshvAGEAIQNg"},
			{ "leaderboard_red_slate_pencil_sea_urchin", "CgkI4-eshvAGEAIQNw"},
			{ "leaderboard_red_walking_crab", "CgkI4-eshvAGEAIQOA"},
			{ "leaderboard_spotted_eagle_ray", "CgkI4-eshvAGEAIQOQ"},
			{ "leaderboard_stripe_snapper", "CgkI4-eshvAGEAIQOg"},
			{ "leaderboard_yellow_trumpet_fish", "CgkI4-eshvAGEAIQOw"},
			{ "leaderboard_zebra_moray_eel", "CgkI4-eshvAGEAIQPA"},
			{ "leaderboard_ant_black", "CgkI4-eshvAGEAIQPQ"},
			{ "leaderboard_ant_blue", "CgkI4-eshvAGEAIQPg"},
			{ "leaderboard_ant_blue_wings", "CgkI4-eshvAGEAIQPw"},
			{ "leaderboard_ant_red", "CgkI4-eshvAGEAIQQA"},
			{ "leaderboard_bee_blue_banded", "CgkI4-eshvAGEAIQQQ"},
			{ "leaderboard_bee_green_sweat", "CgkI4-eshvAGEAIQQg"},
			{ "leaderboard_bee_honey", "CgkI4-eshvAGEAIQQw"},
			{ "leaderboard_bee_red_tail", "CgkI4-eshvAGEAIQRA"},
			{ "leaderboard_beetle_bean_leaf", "CgkI4-eshvAGEAIQRQ"},
			{ "leaderboard_beetle_black_ground", "CgkI4-eshvAGEAIQRg"},
			{ "leaderboard_beetle_dogbane_leaf", "CgkI4-eshvAGEAIQRw"},
			{ "leaderboard_beetle_elderberry", "CgkI4-eshvAGEAIQSA"},
			{ "leaderboard_beetle_green_tiger", "CgkI4-eshvAGEAIQSQ"},
			{ "leaderboard_beetle_large_dot_leaf", "CgkI4-eshvAGEAIQSg"},
			{ "leaderboard_beetle_lily_leaf", "CgkI4-eshvAGEAIQSw"},
			{ "leaderboard_beetle_rhinoceros", "CgkI4-eshvAGEAIQTA"},
			{ "leaderboard_beetle_spotted_sun", "CgkI4-eshvAGEAIQTQ"},
			{ "leaderboard_butterfly_bird_wing", "CgkI4-eshvAGEAIQTg"},
			{ "leaderboard_butterfly_blue_moon", "CgkI4-eshvAGEAIQTw"},
			{ "leaderboard_butterfly_blue_morpho", "CgkI4-eshvAGEAIQUA"},
			{ "leaderboard_butterfly_bog_copper", "CgkI4-eshvAGEAIQUQ"},
			{ "leaderboard_butterfly_common_brown", "CgkI4-eshvAGEAIQUg"},
			{ "leaderboard_butterfly_emerald", "CgkI4-eshvAGEAIQUw"},
			{ "leaderboard_butterfly_metal_mark", "CgkI4-eshvAGEAIQVA"},
			{ "leaderboard_butterfly_orange_tip", "CgkI4-eshvAGEAIQVQ"},
			{ "leaderboard_butterfly_red_helicon", "CgkI4-eshvAGEAIQVg"},
			{ "leaderboard_butterfly_white_monarch", "CgkI4-eshvAGEAIQVw"},
			{ "leaderboard_dragonfly_blue_percher", "CgkI4-eshvAGEAIQWA"},
			{ "leaderboard_dragonfly_crimson_darter", "CgkI4-eshvAGEAIQWQ"},
			{ "leaderboard_dragonfly_green", "CgkI4-eshvAGEAIQWg"},
			{ "leaderboard_dragonfly_variegated_flutterer", "CgkI4-eshvAGEAIQWw"},
			{ "leaderboard_wasp_fig", "CgkI4-eshvAGEAIQXA"},
			{ "leaderboard_old_shoe", "CgkI4-eshvAGEAIQXQ"},
			{ "leaderboard_tuna_can", "CgkI4-eshvAGEAIQXg"},
			{ "leaderboard_old_tire", "CgkI4-eshvAGEAIQXw"},
			{ "leaderboard_banana_peel", "CgkI4-eshvAGEAIQYA"},
			{ "leaderboard_shells", "CgkI4-eshvAGEAIQYQ"},
			{ "leaderboard_bicolor_goatfish", "CgkI4-eshvAGEAIQYg"},
			{ "leaderboard_blue_moonfish", "CgkI4-eshvAGEAIQYw"},
			{ "leaderboard_blue_needlefish", "CgkI4-eshvAGEAIQZA"},
			{ "leaderboard_grey_moonfish", "CgkI4-eshvAGEAIQZQ"},
			{ "leaderboard_harlequin_sweetlips", "CgkI4-eshvAGEAIQZg"},
			{ "leaderboard_picasso_triggerfish", "CgkI4-eshvAGEAIQZw"},
			{ "leaderboard_pinktail_triggerfish", "CgkI4-eshvAGEAIQaA"},
			{ "leaderboard_redfin_tuna", "CgkI4-eshvAGEAIQaQ"},
			{ "leaderboard_red_flying_squid", "CgkI4-eshvAGEAIQag"},
			{ "leaderboard_red_lionfish", "CgkI4-eshvAGEAIQaw"},
			{ "leaderboard_saddleback_grouper", "CgkI4-eshvAGEAIQbA"},
			{ "leaderboard_sockeye_salmon", "CgkI4-eshvAGEAIQbQ"},
			{ "leaderboard_twobarred_goatfish", "CgkI4-eshvAGEAIQbg"},
			{ "leaderboard_yellow_boxfish", "CgkI4-eshvAGEAIQbw"},
			{ "leaderboard_yellowfin_tuna", "CgkI4-eshvAGEAIQcA"},
			{ "leaderboard_yellow_pufferfish", "CgkI4-eshvAGEAIQcQ"},
			{ "leaderboard_zebra_pencil_sea_urchin", "CgkI4-eshvAGEAIQcg"}
		};


	}

	public Dictionary<string, SteamLeaderboard_t> SteamLeaderboards
	{
		get
		{
			return steamLeaderboards;
		}
	}
	public string LastLeaderBoardId
	{
		set
		{ 
			lastLeaderBoardId = value;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	void OnLeaderboardEntriesReceived(SteamLeaderboardEntries_t param, bool biofailure)
	{
		UnityEngine.Debug.Log("Entry count" + param.m_SteamLeaderboardEntries);
	}

	void OnLeaderboardReceived(SteamLeaderboard_t param, bool biofailure)
	{
		
	}

	/// <summary>
	/// isPostponed is true only for the retry made from the lookup callback, so that retry never
	/// starts a second lookup.
	/// </summary>
	public void UpdateLeaderboard(string leaderboardId, long value, ItemCollectableData.CollectableTypes type, bool isPostponed = false)
	{
		if (steamLeaderboards.ContainsKey(leaderboardId))
		{
            
            // ForceUpdate makes Steam keep this score even when it is lower than the one stored.
            // The long is cast to int, so a value beyond int range keeps only its low 32 bits.
            SteamAPICall_t hSteamApiCall = SteamUserStats.UploadLeaderboardScore(steamLeaderboards[leaderboardId], ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate, (int)value, null, 0);
			CallResult<LeaderboardScoreUploaded_t> callResult = new CallResult<LeaderboardScoreUploaded_t>(OnUploadLeaderboardScore);
			callResult.Set(hSteamApiCall);
		}
		else if (!isPostponed)
		{
			// On a cache miss the board is found or created, sorted descending and shown as
			// numbers. The callback caches the handle and calls this method again, and that call
			// takes the upload branch. The first score for an id costs two Steam calls; later
			// scores cost one.
			SteamAPICall_t hSteamApiCall = SteamUserStats.FindOrCreateLeaderboard(leaderboardId, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
            CallResult<LeaderboardFindResult_t> callResult = new CallResult<LeaderboardFindResult_t>((t, failure) => 
            {
                steamLeaderboards.Add(leaderboardId, t.m_hSteamLeaderboard);
                UpdateLeaderboard(leaderboardId, value, type, true);
            });
            callResult.Set(hSteamApiCall);
		}
	}

	private void OnUploadLeaderboardScore(LeaderboardScoreUploaded_t param, bool biofailure)
	{
		// Runs after Steam answers an upload, so an open caught-item popup can reload its scores.
		RetrieveScores(false);
	}
	
	private bool CheckScore(ParseObject parseObject, Dictionary<string, object> info)
	{
		if (parseObject.ContainsKey("score"))
		{
			return (long.Parse(info["score"].ToString()) > long.Parse(((object)parseObject["score"]).ToString()));
		}
		
		return true;
	}

	public void ReportScoreFinished(string score)
	{
		UnityEngine.Debug.Log(string.Format("[ReportScoreFinished] Score [{0}] reported!", score));
		
		RetrieveScores(false);
	}
	
	public void ReportScoreFailed(string error)
	{
		UnityEngine.Debug.LogError(string.Format("[ReportScoreFailed] {0}", error));
		
		RetrieveScores(false);
	}

	public void RetrieveScores(bool isPostponed = false)
	{
		// Does nothing unless the current popup is a CollectableCaughtPopup, which then reloads
		// its own scores.
		if (Manager<MenuManager>.Instance.Popups.Current != null &&
		    Manager<MenuManager>.Instance.Popups.Current is CollectableCaughtPopup)
			((CollectableCaughtPopup)Manager<MenuManager>.Instance.Popups.Current).RetrieveScores();
	}

	Dictionary<string, string> googleLeaderboards;
	/// <summary>
	/// Strips at most one of "Fish_", "Bug_" or "Shell_", lowercases the rest and prepends
	/// "leaderboard_". "Fish_Rainbow_Trout" becomes "leaderboard_rainbow_trout", and "Shells"
	/// becomes "leaderboard_shells".
	/// </summary>
	public string GetGoogleLBID(string leaderboardId)
	{
		if (leaderboardId.StartsWith("Fish_"))
		{
			leaderboardId = leaderboardId.Remove(0, "Fish_".Length);
		}
		else if (leaderboardId.StartsWith("Bug_"))
		{
			leaderboardId = leaderboardId.Remove(0, "Bug_".Length);
		}
		else if (leaderboardId.StartsWith("Shell_"))
		{
			leaderboardId = leaderboardId.Remove(0, "Shell_".Length);
		}

		string newLeaderboardId = "leaderboard_" + leaderboardId.ToLower();

		string value = googleLeaderboards.Get(newLeaderboardId, string.Empty);
		// A name with no Google entry is logged here and still returned as whatever the lookup
		// gave back.
		if (string.IsNullOrEmpty(value))
			Debug.Log("The google id " + newLeaderboardId + " not found!");

		return value;
	}

	public void ShowLeaderboard(string leaderboardId)
	{
	}

	/// <summary>
	/// The stored record only goes up, and the upload below sends the best record.
	/// </summary>
	public bool SetLocalRecord(string id, float value, ItemCollectableData.CollectableTypes type)
	{
		// Prefixing with the type name keeps records of different types apart. It also produces
		// the "Shell_" style keys that the shell total and SetData filter on.
		id = string.Format("{0}_{1}", type, id);
		// A lower or equal value leaves the record unchanged, but the upload below still runs.
		if (!localRecords.ContainsKey(id) || value > localRecords[id])
			localRecords.Set(id, value);

		switch (type)
		{
			case ItemCollectableData.CollectableTypes.Shell:
				// All shell records share one board under "Shells". Records of 1.5 and 2.25 add up
				// to 3.75 and are uploaded as 375.
				float shellScore = 0;
				foreach (var shells in localRecords)
					if (shells.Key.StartsWith("Shell_"))
						shellScore += shells.Value;

				UpdateLeaderboard("Shells", System.Convert.ToInt64(shellScore * 100), type);
			break;
			default:
				// Convert.ToInt64 rounds rather than truncates. A record of 12.34f scales to about
				// 1233.99996 and is sent as 1234, where truncation would give 1233.
				UpdateLeaderboard(id, System.Convert.ToInt64(localRecords[id] * 100), type);
			break;
		}

		// Every path returns true.
		return true;
	}

	/// <summary>
	/// Expects the full "Type_id" key, unlike SetLocalRecord, which adds the prefix itself. A
	/// missing key reads as 0.
	/// </summary>
	public float GetLocalRecord(string id)
	{
		return localRecords.ContainsKey(id) ? localRecords[id] : 0;
	}

	protected override void SetData()
	{
		foreach (DictionaryEntry data in saveData)
		{
			string id = data.Key.ToString();
			// Only keys with a collectable prefix become records; any other entries in the table
			// are ignored.
			if (id.StartsWith("Fish_") || id.StartsWith("Bug_") || id.StartsWith("Shell_"))
				localRecords.Set(id, HandleData.StringToFloat(0, data.Value.ToString()));
		}
	}

	public override void GetData(Hashtable data)
	{
		// Clearing first drops keys that are no longer in localRecords. The base call then files
		// the table under this manager's class name when IsFilled holds.
		saveData.Clear();
		foreach (var localRecord in localRecords)
			saveData.Set(localRecord.Key, localRecord.Value);

		base.GetData(data);
	}
}
