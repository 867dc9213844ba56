/*
 * Base for ad-network components: Init prepares per-type bookkeeping and, only when
 * PriorityPercentage is above zero, hands off to the subclass's InitializeProvider. Subclasses
 * then answer HasCached, CacheAds and ShowAd for each AdvertisementType. Both dictionaries are
 * filled only for missing keys, so calling Init again keeps the entries already there.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public abstract class AdvertisementProvider : MonoBehaviour {

	[SerializeField]
	private string providerName = "ProviderName";
	
	public Dictionary<AdvertisementType, ProviderData> Data = new Dictionary<AdvertisementType, ProviderData>();
	/// <summary>
	/// Per type, a timestamp paired with the last availability answer, seeded with the current time
	/// and false; HeyzapProvider treats the time as the moment the cached answer expires.
	/// </summary>
	protected Dictionary<AdvertisementType, KeyValuePair<DateTime, bool>> LastCacheResult = new Dictionary<AdvertisementType, KeyValuePair<DateTime, bool>>();
	
	public int PriorityPercentage { get; set; }
	public bool IsShowing { get; set; }
	
	public bool Active { get { return PriorityPercentage > 0; } }
	public string ProviderName { get { return providerName; } }

	protected AdvertisementProvider() {
	}

	public void Init(AdvertisementType[] types) {
		foreach(AdvertisementType type in Manager<AdvertisementManager>.Instance.AdvertisementTypes) {
			if(!LastCacheResult.ContainsKey(type)) {
				LastCacheResult.Add(type, new KeyValuePair<DateTime, bool>(DateTime.UtcNow, false));
			}
		}
		
		foreach(AdvertisementType type in types) {
			if(!Data.ContainsKey(type)) {
				Data.Add(type, new ProviderData() { 
					CanCache = true 
				});
			}
		}
		
		if(!Active)
			return;

		InitializeProvider();
	}
	
	protected abstract void InitializeProvider();
	public abstract bool HasCached(AdvertisementType type);
	public abstract void CacheAds(AdvertisementType type);
	public abstract void ShowAd(AdvertisementType type, bool forced);

	public class ProviderData {
		public bool CanCache { get; set; }
		public DateTime FallbackTime = DateTime.UtcNow;
	}
}
