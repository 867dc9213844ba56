// Stands in for Prime31.P31RestKit.Ext, which LeaderboardManager names in a using alias and never calls.
namespace Prime31.P31RestKit
{
	/// <summary>
	/// Target of LeaderboardManager's <c>Ext</c> alias.
	/// </summary>
	public static class Ext
	{
	}
}
