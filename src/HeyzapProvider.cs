using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Heyzap provider for interstitial video and rewarded (incentivized) video, both on the "default"
/// tag.
/// </summary>
public class HeyzapProvider : AdvertisementProvider {

	public string PublisherId;

	public HeyzapProvider() {
	}
	
	protected override void InitializeProvider() {
	}

	/// <summary>
	/// Heyzap reports rewarded-video state as strings; each branch drives the shared ad manager.
	/// </summary>
	private void IncentivizedAdListener(string adState, string tag) {
	
		Debug.Log(string.Format("IncentivizedAdListener: state={0} (tag={1})", adState, tag));

		if (adState.Equals("show")) {
			//state for when the incentivized Ad is session the screen.
			
			Manager<AdvertisementManager>.Instance.PauseGame();
		}
		if (adState.Equals("hide")) {
			//state for when the incentivized Ad is exit.
			
			Manager<AdvertisementManager>.Instance.ResumeGame();
			// The reward is attempted on hide too, covering completion results that arrived while
			// the game was paused.
			Manager<AdvertisementManager>.Instance.ResetAdvertisement(false);
			Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward();	
			
		}
		if (adState.Equals("click")) {
			//state for when the incentivized Ad is click.
			
			Manager<AdvertisementManager>.Instance.AdvertisementClicked = true;
		}
		if (adState.Equals("failed")) {
			//state for when the incentivized Ad is not available to show.
			
			Manager<AdvertisementManager>.Instance.ResumeGame();
		}
		if (adState.Equals("available")) {
			//state for when the incentivized Ad is available to show.

		}
		// A failed fetch hands the rewarded slot to another provider.
		if (adState.Equals("fetch_failed")) {
			//state for when the incentivized Ad is not available to show.
			
			Manager<AdvertisementManager>.Instance.ResetAdvertisement(false);
			Manager<AdvertisementManager>.Instance.TryFallback(AdvertisementType.RewardedVideo, this);
		}
		if (adState.Equals("incentivized_result_complete")) {
			//state for when the user watch the whole incentivized Ad.
			Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
			Manager<AdvertisementManager>.Instance.CompletedVideoReward = true;
			
			// While paused the reward waits; the hide branch tries again after resuming.
			if(!Manager<AdvertisementManager>.Instance.Paused) {
				Manager<AdvertisementManager>.Instance.TryGiveRewardedVideoReward();
			}
		}
		if (adState.Equals("incentivized_result_incomplete")) {
			//state for when the user doesn't watch the whole incentivized Ad.
			Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
			Manager<AdvertisementManager>.Instance.CompletedVideoReward = false;
		}
	}
	
	/// <summary>
	/// Heyzap reports interstitial state as strings; same flow as rewarded video except no reward.
	/// </summary>
	private void VideoInterstitialListeneder(string adState, string tag) {
	
		Debug.Log(string.Format("VideoInterstitialListeneder: state={0} (tag={1})", adState, tag));

		if (adState.Equals("show")) {	
			//state for when the interstitial is session the screen.
			
			Manager<AdvertisementManager>.Instance.PauseGame();			
		}
		if (adState.Equals("hide")) {
			//state for when the interstitial has exit.
			
			Manager<AdvertisementManager>.Instance.ResumeGame();
			Manager<AdvertisementManager>.Instance.ResetAdvertisement(true);
						
		}
		if (adState.Equals("click")) {	
			//state for when the interstitial is click.
			
			Manager<AdvertisementManager>.Instance.AdvertisementClicked = true;
		}
		if (adState.Equals("failed")) {
			//state for when an error has occurred (interstitial is not available to show).
			
			Manager<AdvertisementManager>.Instance.ResumeGame();
		}
		if (adState.Equals("available")) {
			//state for when the Ad is available to show.

		}
		if (adState.Equals("fetch_failed")) {
			//state for when the Ad is not available to show.
			
			AdvertisementProvider provider = Manager<AdvertisementManager>.Instance.TryFallback(AdvertisementType.AdsAndVideoInterstitial, this);
			// Resets as a success only if the fallback chose this provider again.
			Manager<AdvertisementManager>.Instance.ResetAdvertisement(provider == this);
		}
	}
	
	/// <summary>
	/// The editor always reports ads available. A real SDK query result is kept for 5 seconds, e.g.
	/// a miss at 10:00:00 is returned until 10:00:05.
	/// </summary>
	public override bool HasCached(AdvertisementType type) {
		bool result = false;

		// Re-check availability at most every 5 seconds.
		if(DateTime.UtcNow > LastCacheResult[type].Key) {
			if(Application.isEditor) {
				result = true;
			}
			else {
				switch(type) {
					case AdvertisementType.AdsAndVideoInterstitial:
					result = HZVideoAd.isAvailable("default");
					break;

					case AdvertisementType.RewardedVideo:
					result = HZIncentivizedAd.isAvailable("default");
					break;
				}
			}

			LastCacheResult[type] = new KeyValuePair<DateTime, bool>(DateTime.UtcNow.AddSeconds(5f), result);

			if(Manager<AdvertisementManager>.Instance.DebugMode) {
				Debug.Log(string.Format("[{0}>HasCached] Type: {1} Result: {2}", name, type, result));
			}
		}
		else {
			result = LastCacheResult[type].Value;
		}
	
		return result;
	}

	public override void CacheAds(AdvertisementType type) {
		switch(type) {
 			case AdvertisementType.AdsAndVideoInterstitial:
			HZVideoAd.fetch("default");
			break;
			
			case AdvertisementType.RewardedVideo:
			HZIncentivizedAd.fetch("default");
			break;
		}
	}
	
	public override void ShowAd(AdvertisementType type, bool forced) {
		// Forced shows skip the cache check, but on device the SDK must still report the ad
		// available before it is shown.
		if(forced || HasCached(type)) {	
			IsShowing = true;

			if(!Application.isEditor) {
				switch(type) {
					case AdvertisementType.AdsAndVideoInterstitial:
					if(HasCached(type) || HZVideoAd.isAvailable("default")) {
						HZVideoAd.show("default");
					}
					else {
						IsShowing = false;
					}
					break;
					
					case AdvertisementType.RewardedVideo:
					if(HasCached(type) || HZIncentivizedAd.isAvailable("default")) {
						HZIncentivizedAd.show("default");						
					}
					else {
						IsShowing = false;
					}
					break;
				}
			}
			else {
				StartCoroutine(EditorShowCoroutine());
			}
		}
	}

	private IEnumerator EditorShowCoroutine() {
		Debug.Log(string.Format("[{0}>ShowAd] Editor Advertisement show (wait 5 seconds to end).", name));

		yield return new WaitForSeconds(5f);

		IsShowing = false;
	}
}
