// Stand-in for the GameAnalytics Unity SDK's GA_Setup: the user gender values.
namespace GameAnalyticsSDK
{
	/// <summary>
	/// Setup values of the GameAnalytics SDK.
	/// </summary>
	public static class GA_Setup
	{
		/// <summary>
		/// Gender of the user, as GameAnalytics records it.
		/// </summary>
		public enum GAGender
		{
			male,
			female
		}
	}
}
