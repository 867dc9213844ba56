/*
 * Shows a starter pack offer and its rewards. Store packs show a discounted price and a countdown:
 * the pack's time event starts, and a coroutine refreshes the timer every half second and closes
 * the popup when the pack stops being active. Ad packs show a watch button instead, and closing an
 * Ad pack reports it as ignored. The StarterPack setter must be called before Enable.
 */
using UnityEngine;
using System.Collections;

public class StarterPackPopup : RewardPopup 
{
	#region Variables

	StarterPack starterPack = null;
	#endregion

	#region Main Methods
	
	public StarterPack StarterPack { set { this.starterPack = value; } }
	
	public override void Enable()
	{
		base.Enable();
		
		this.UpdateInformation();
		this.UpdateRewards(this.starterPack.Reward);
		
		if (this.starterPack.PackType == StarterPack.PackTypes.Store) {
			this.starterPack.TimeEvent.Start();
			// Started by name so that Disable can stop it with the same string.
			this.StartCoroutine("UpdateStarterPack");
		}
	}
	
	public override void Disable()
	{
		base.Disable();
		this.StopCoroutine("UpdateStarterPack");
	}

	public void UpdateInformation()
	{
		this.cachedTransforms["TitleBar"].GetComponent<UILabel>().text = this.starterPack.LocalizedTitle;
		this.cachedTransforms["PopupPanel"].FindChild("Content/Description").GetComponent<UILabel>().text = this.starterPack.LocalizedDescription;
		
		// TimeContent shows for Store packs and Ad for Ad packs; neither shows for any other pack
		// type.
		this.cachedTransforms["PopupPanel"].FindChild("Content/TimeContent").gameObject.SetActive(this.starterPack.PackType == StarterPack.PackTypes.Store);
		this.cachedTransforms["PopupPanel"].FindChild("Content/Ad").gameObject.SetActive(this.starterPack.PackType == StarterPack.PackTypes.Ad);
		
		if (this.starterPack.PackType == StarterPack.PackTypes.Store) {
			// Store packs feed the current purchase price into both the discount title and the buy
			// button label.
			this.cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Title").GetComponent<LocalizedObject>().UpdateLabel("DISCOUNT_TITLE", this.starterPack.CurrentPurchase.Price);
			this.cachedTransforms["PopupPanel"].FindChild("Content/PurchaseButton/Title").GetComponent<LocalizedObject>().UpdateLabel("BUY_BUTTON", this.starterPack.CurrentPurchase.Price);
			this.cachedTransforms["PopupPanel"].FindChild("Content/PurchaseButton").GetComponent<Button>().UpdateType(Button.Types.OrangeButton);
		} else {
			this.cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Title").GetComponent<LocalizedObject>().UpdateLabel("ONE_TIME_OFFER");
			this.cachedTransforms["PopupPanel"].FindChild("Content/PurchaseButton/Title").GetComponent<LocalizedObject>().UpdateLabel("WATCH_BUTTON");
			this.cachedTransforms["PopupPanel"].FindChild("Content/PurchaseButton").GetComponent<Button>().UpdateType(Button.Types.GreenButton);
		}
	}
	
	private IEnumerator UpdateStarterPack()
	{
		CenterContent timeContent = this.cachedTransforms["PopupPanel"].FindChild("Content/TimeContent").GetComponent<CenterContent>();
		UILabel timeLabel = this.cachedTransforms["PopupPanel"].FindChild("Content/TimeContent/TimeLabel").GetComponent<UILabel>();

		// Leaving the loop, because the pack is no longer active or the popup is no longer
		// enabled, leads to Close.
		while (this.starterPack.IsActive && this.Enabled) {
			timeLabel.text = this.starterPack.TimeEvent.TimeFormatted;
			timeContent.Center();
			
			yield return new WaitForSeconds(0.5f);
		}
		
		this.Close();
	}

	public void Purchase()
	{
		this.starterPack.Purchase();
	}
	
	public override void Close()
	{
		// Only Ad packs report being ignored when the popup closes.
		if (this.starterPack.PackType == StarterPack.PackTypes.Ad) {
			this.starterPack.HandleAdPackIgnored();
		}
		
		base.Close();
	}
	#endregion
}
