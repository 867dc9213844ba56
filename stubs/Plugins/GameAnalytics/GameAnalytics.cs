// Stand-in for the GameAnalytics Unity SDK's GameAnalytics class. Nothing is sent anywhere: each
// event the game submits is recorded in Events, in order.
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Flow of a resource event: currency gained (Source) or spent (Sink).
	/// </summary>
	public enum GAResourceFlowType
	{
		Source = 1,
		Sink = 2
	}

	/// <summary>
	/// Stage of a progression event.
	/// </summary>
	public enum GAProgressionStatus
	{
		Complete = 2
	}

	/// <summary>
	/// Severity of an error event.
	/// </summary>
	public enum GAErrorSeverity
	{
		Critical = 5
	}

	/// <summary>
	/// Submits analytics events. Each event is recorded as one line: its kind, then its fields,
	/// separated by ':' (for instance "design:Catalogue:Opened" or "resource:Sink:Gems:10:Store:Item").
	/// </summary>
	public static class GameAnalytics
	{
		private static readonly List<string> events = new List<string>();

		/// <summary>
		/// Every event submitted, in order.
		/// </summary>
		public static IList<string> Events
		{
			get { return events.AsReadOnly(); }
		}

		public static void SetGender(GA_Setup.GAGender gender)
		{
			events.Add("user:gender:" + gender);
		}

		public static void NewDesignEvent(string eventName)
		{
			events.Add("design:" + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			events.Add("design:" + eventName + ":" + eventValue.ToString(CultureInfo.InvariantCulture));
		}

		public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
		{
			events.Add("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + cartType);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			events.Add("resource:" + flowType + ":" + currency + ":" + amount.ToString(CultureInfo.InvariantCulture) + ":" + itemType + ":" + itemId);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			events.Add("progression:" + progressionStatus + ":" + progression01);
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			events.Add("error:" + severity + ":" + message);
		}
	}
}
