using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using GameAnalyticsSDK;

/// <summary>
/// Hands the game's analytics events to GameAnalytics: design events for what the player sees and
/// does, resource events for currency, progression events for the tutorial, business events for
/// paid purchases and error events for critical logs. Events are named as colon-separated paths,
/// e.g. "Player:QuestStarted:Farming". Saves whether the new user was reported, the gender and the
/// tutorial steps already reported, so each is sent once.
/// </summary>
public class AnalyticsManager : Manager<AnalyticsManager>
{
	#region Fields

	private bool newUserSubmitted;
	private string gender = string.Empty;
	private List<string> tutorialStepsCompleted = new List<string>();

	#endregion

	#region General

	/// <summary>
	/// Submits a design event, e.g. "Player:QuestCompleted:Farming".
	/// </summary>
	public void SubmitDesignEvent(string eventName)
	{
		GameAnalytics.NewDesignEvent(eventName);
	}

	/// <summary>
	/// Submits a design event with a value, e.g. the number of friends a gift went to.
	/// </summary>
	public void SubmitDesignEvent(string eventName, float value)
	{
		GameAnalytics.NewDesignEvent(eventName, value);
	}

	/// <summary>
	/// Submits a log as a critical error, e.g. the pieces of a corrupt save game.
	/// </summary>
	public void SubmitCritical(string log)
	{
		GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, log);
	}

	#endregion

	#region Player

	/// <summary>
	/// Sets the player's gender, and reports the new user the first time the player picks one.
	/// </summary>
	public void SubmitNewUser(GA_Setup.GAGender gender)
	{
		this.gender = gender.ToString();
		GameAnalytics.SetGender(gender);

		if (!newUserSubmitted)
		{
			newUserSubmitted = true;
			SubmitDesignEvent("Player:NewUser:" + this.gender);
		}
	}

	/// <summary>
	/// Reports the level the player has just reached.
	/// </summary>
	public void LevelUp()
	{
		SubmitDesignEvent("Player:LevelUp", Manager<LevelManager>.Instance.Level);
	}

	/// <summary>
	/// Reports a step of the intro tutorial as completed; a step already reported is skipped.
	/// </summary>
	public void CompleteTutorialStep(string objectiveId)
	{
		if (tutorialStepsCompleted.Contains(objectiveId))
			return;

		tutorialStepsCompleted.Add(objectiveId);
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Tutorial:" + objectiveId);
	}

	public void UnlockIslandPart(string id)
	{
		SubmitDesignEvent("World:Unlocked:" + id);
	}

	public void StartedDialogWith(string npcName)
	{
		SubmitDesignEvent("Dialog:Started:" + npcName);
	}

	public void ReadChitChat(string dialogId, string npcName)
	{
		SubmitDesignEvent("Dialog:ChitChat:" + npcName + ":" + dialogId);
	}

	/// <summary>
	/// Reports how the player sped up a timed event, e.g. method "Gems" for an "Upgrade" event.
	/// </summary>
	public void EnhanceProgress(string method, string timeEventType)
	{
		SubmitDesignEvent("Enhance:" + method + ":" + timeEventType);
	}

	#endregion

	#region Currency

	/// <summary>
	/// Reports currency the player gained; nothing is sent for an amount of zero or less.
	/// </summary>
	public void UpdateCurrency(Currency.Types type, int value)
	{
		if (value > 0)
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, type.ToString(), value, "Currency", "Gained");
	}

	/// <summary>
	/// Reports currency the player spent; nothing is sent for an amount of zero or less.
	/// </summary>
	public void SpendCurrency(Currency.Types type, int value)
	{
		if (value > 0)
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, type.ToString(), value, "Currency", "Spent");
	}

	#endregion

	#region Store

	public void CatalogueOpened()
	{
		SubmitDesignEvent("Store:CatalogueOpened");
	}

	public void VIPPopupSeen()
	{
		SubmitDesignEvent("Store:VIPPopupSeen");
	}

	public void PlayerSeesIap()
	{
		SubmitDesignEvent("Store:IapSeen");
	}

	/// <summary>
	/// Reports the product type of a purchase the player starts, e.g. "Gems".
	/// </summary>
	public void IapPurchaseType(string productType)
	{
		SubmitDesignEvent("Store:IapStarted:" + productType);
	}

	/// <summary>
	/// Reports a paid purchase with its price in cents of the store's currency.
	/// </summary>
	public void Purchase(InAppPurchase purchase)
	{
		GameAnalytics.NewBusinessEvent(purchase.CurrencyCode, (int)decimal.Round(purchase.ParsedPrice * 100m), purchase.ProductType.ToString(), purchase.ProductId, purchase.PurchaseType.ToString());
	}

	#endregion

	#region Social

	public void FacebookPopupSeen()
	{
		SubmitDesignEvent("Facebook:Connect:Seen");
	}

	public void FacebookConnected()
	{
		SubmitDesignEvent("Facebook:Connect:Connected");
	}

	public void FacebookDenied()
	{
		SubmitDesignEvent("Facebook:Connect:Denied");
	}

	public void SeesSendGifts(string giftType, string analyticsId)
	{
		SubmitDesignEvent("Facebook:SendGifts:Seen:" + giftType + ":" + analyticsId);
	}

	/// <summary>
	/// Reports gifts sent, with the number of friends as the value.
	/// </summary>
	public void ShareSendGifts(string giftType, int numberOfUsers, string analyticsId)
	{
		SubmitDesignEvent("Facebook:SendGifts:Shared:" + giftType + ":" + analyticsId, numberOfUsers);
	}

	public void SeesInviteFriends(string giftType, string analyticsId)
	{
		SubmitDesignEvent("Facebook:InviteFriends:Seen:" + giftType + ":" + analyticsId);
	}

	/// <summary>
	/// Reports invites sent, with the number of friends as the value.
	/// </summary>
	public void ShareInviteFriends(string giftType, int numberOfUsers, string analyticsId)
	{
		SubmitDesignEvent("Facebook:InviteFriends:Shared:" + giftType + ":" + analyticsId, numberOfUsers);
	}

	/// <summary>
	/// Reports speed-ups asked of friends, with the number of friends as the value.
	/// </summary>
	public void AskForSpeedups(int numberOfUsers)
	{
		SubmitDesignEvent("Facebook:AskSpeedups", numberOfUsers);
	}

	/// <summary>
	/// Reports that a share screen was shown, e.g. "ShareFootage".
	/// </summary>
	public void SeesActivity(string activityName)
	{
		SubmitDesignEvent("Share:Seen:" + activityName);
	}

	/// <summary>
	/// Reports that the player shared, e.g. "ShareScreenshot".
	/// </summary>
	public void ShareActivity(string activityName)
	{
		SubmitDesignEvent("Share:Shared:" + activityName);
	}

	#endregion

	#region Data

	protected override void SetData()
	{
		newUserSubmitted = HandleData.StringToBool(false, saveData.Get("NewUser"));
		gender = saveData.Get("Gender") ?? string.Empty;

		// GameAnalytics keeps the gender per session, so a saved one is set again on load.
		if (System.Enum.IsDefined(typeof(GA_Setup.GAGender), gender))
			GameAnalytics.SetGender((GA_Setup.GAGender)System.Enum.Parse(typeof(GA_Setup.GAGender), gender));

		tutorialStepsCompleted.Clear();
		foreach (object step in saveData.GetArrayList("TutorialSteps"))
			tutorialStepsCompleted.Add(step.ToString());
	}

	public override void GetData(Hashtable data)
	{
		saveData.SetIf("NewUser", newUserSubmitted, newUserSubmitted);
		saveData.SetIf("Gender", gender, !string.IsNullOrEmpty(gender));
		saveData.SetIf("TutorialSteps", new ArrayList(tutorialStepsCompleted), tutorialStepsCompleted.IsFilled());

		base.GetData(data);
	}

	#endregion
}
