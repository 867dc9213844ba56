using UnityEngine;
using Steamworks;

/// <summary>
/// One row of a collectable's Steam leaderboard: rank, player name and score (stored on Steam
/// scaled by 100) in the "Rank", "Name" and "Score" labels, with the "PlayerHighlight" child
/// marking the player's own row.
/// </summary>
public class LeaderboardScoreField : UIObject
{
	private UILabel rankLabel;
	private UILabel nameLabel;
	private UILabel scoreLabel;

	private string playerId = string.Empty;
	private bool isPlayerScore;

	/// <summary>
	/// The Steam ID of the row's player, as a string; empty for a cleared row.
	/// </summary>
	public string PlayerId
	{
		get { return playerId; }
	}

	public bool IsPlayerScore
	{
		get { return isPlayerScore; }
	}

	public override void InitializeBase()
	{
		base.InitializeBase();

		cachedTransforms.Add("PlayerHighlight", CachedTransform.FindChild("PlayerHighlight"));

		rankLabel = CachedTransform.FindChild("Rank").GetComponent<UILabel>();
		nameLabel = CachedTransform.FindChild("Name").GetComponent<UILabel>();
		scoreLabel = CachedTransform.FindChild("Score").GetComponent<UILabel>();

		Clear();
	}

	/// <summary>
	/// Fills the row from a downloaded entry; the name follows in UpdateInformation.
	/// </summary>
	public void UpdateScore(LeaderboardEntry_t entry, bool isPlayer)
	{
		Enable();

		playerId = entry.m_steamIDUser.ToString();
		isPlayerScore = isPlayer;

		rankLabel.text = entry.m_nGlobalRank.ToString();
		nameLabel.text = string.Empty;
		scoreLabel.text = (entry.m_nScore / 100f).ToString("F");

		if (cachedTransforms["PlayerHighlight"] != null)
		{
			cachedTransforms["PlayerHighlight"].gameObject.SetActive(isPlayer);
		}
	}

	/// <summary>
	/// Shows the Steam persona name of player.
	/// </summary>
	public void UpdateInformation(CSteamID player)
	{
		nameLabel.text = SteamFriends.GetFriendPersonaName(player);
	}

	/// <summary>
	/// Empties and hides the row.
	/// </summary>
	public override void Clear()
	{
		base.Clear();

		playerId = string.Empty;
		isPlayerScore = false;

		rankLabel.text = string.Empty;
		nameLabel.text = string.Empty;
		scoreLabel.text = string.Empty;

		if (cachedTransforms["PlayerHighlight"] != null)
		{
			cachedTransforms["PlayerHighlight"].gameObject.SetActive(false);
		}

		Disable();
	}
}
