using Steamworks;

/// <summary>
/// One Steam achievement of the game, known by its Steam API name.
/// </summary>
public class Achievement
{
    #region Members

    private string id;
    private bool achieved;

    #endregion

    #region Properties

    /// <summary>
    /// The Steam API name of the achievement.
    /// </summary>
    public string Id { get { return id; } }

    /// <summary>
    /// Whether Steam reports the achievement as unlocked.
    /// </summary>
    public bool Achieved { get { return achieved; } set { achieved = value; } }

    #endregion

    #region Setup

    public Achievement(string id)
    {
        this.id = id;
    }

    #endregion

    #region Logic

    /// <summary>
    /// Unlocks the achievement on Steam once. Without Steam nothing is recorded, so a later check
    /// (AchievementsManager.UpdateAchievements) can still unlock it when Steam runs.
    /// </summary>
    public void Unlock()
    {
        if (achieved || !SteamManager.Initialized)
            return;

        achieved = SteamUserStats.SetAchievement(id);
    }

    #endregion
}
