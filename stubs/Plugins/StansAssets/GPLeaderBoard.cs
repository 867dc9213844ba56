// Stand-in for Stan's Assets' Android Native GPLeaderBoard: a Google Play Games leaderboard.
/// <summary>
/// A Google Play Games leaderboard as loaded from Google Play; none loads here.
/// </summary>
public class GPLeaderBoard
{
}
