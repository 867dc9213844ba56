using System;
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using System.Linq;
using System.Collections;

/// <summary>
/// Management of advertisements in the game. Handles ad providers prority and caching. 
/// </summary>
public class AdvertisementManager : Manager<AdvertisementManager>
{
    /// <summary>
    /// Providers handled by manager.
    /// </summary>  
    List<AdvertisementProvider> _providers = new List<AdvertisementProvider>();

    /// <summary>
    /// The amount of sessions played before ads becomes avaliable.
    /// </summary>  
    public int EnableAtSessions = 1;

    /// <summary>
    /// Loop time of ads.
    /// </summary>  
    public float AdsLoopTime = 150;

    /// <summary>
    /// Time to start caching Interstitials before show.
    /// </summary>  
    public float AdsPreloadTime = 15;

    /// <summary>
    /// Enables debug logging.
    /// </summary>  
    public bool DebugMode = false;

    /// <summary>
    /// Simulates advertisements in the editor.
    /// </summary>  
    public bool SimulateInEditor;

    /// <summary>
    /// Time to refresh cache of providers.
    /// </summary>  
    public const float CacheRefreshTime = 5;

    /// <summary>
    /// Time in seconds before a provider can be used as fallback again.
    /// </summary>   
    private const int FallBackTime = 15;

    /// <summary>
    /// Time to refresh cache of RewardedVideo.
    /// </summary>   
    private const float RewardedVideoLoopTime = 15;

    /// <summary>
    /// Types of avaliable ads.
    /// </summary>   
    AdvertisementType[] _advertisementTypes;

    /// <summary>
    /// Actual cached ad provider.
    /// </summary> 
    readonly Dictionary<AdvertisementType, AdvertisementProvider> _currentRotation = new Dictionary<AdvertisementType, AdvertisementProvider>();

    /// <summary>
    /// Current playing time of added.
    /// </summary> 
    float currentAdsTime = 0;

    /// <summary>
    /// Current playing time of RevardedVideo ad.
    /// </summary> 
    float rewardedVideoTime = 0;

    /// <summary>
    /// The last shown advertisement type.
    /// </summary> 
    AdvertisementType lastShownAdvertisementType;

    /// <summary>
    /// Reward action of the last shown RewardedVideo.
    /// </summary> 
    Action rewardAction;

    /// <summary>
    /// Gets the current providers.
    /// </summary>
    /// <value>The providers.</value>
    public List<AdvertisementProvider> Providers
    {
        get { return _providers; }
        set { _providers = value; }
    }

    /// <summary>
    /// Gets the advertisement types.
    /// </summary>
    /// <value>The advertisement types.</value>
    public AdvertisementType[] AdvertisementTypes
    {
        get { return _advertisementTypes; }
        set { _advertisementTypes = value; }
    }

    /// <summary>
    /// Tell ads manager if a shown ad getting clicked on, useful to know when return to the game.
    /// </summary>
    /// <value><c>true</c> if advertisement clicked; otherwise, <c>false</c>.</value>
    public bool AdvertisementClicked { get; set; }

    /// <summary>
    /// Tell ads manager if a rewarded video just completed.
    /// </summary>
    /// <value><c>true</c> if video ad completed; otherwise, <c>false</c>.</value>
    public bool CompletedVideoReward { get; set; }

    /// <summary>
    /// Indicates if game is paused by the ad manager.
    /// </summary>
    /// <value><c>true</c> if paused; otherwise, <c>false</c>.</value>
    public bool Paused { get; set; }

    /// <summary>
    /// Gets the last shown advertisement type.
    /// </summary>
    /// <value>The last shown advertisement type.</value>
    public AdvertisementType LastShownAdvertisementType
    {
        get { return lastShownAdvertisementType; }
    }

    /// <summary>
    /// Determines wheter a rewarded video ad is avaliable.
    /// </summary>
    /// <returns><c>true</c> if this instance has rewarded video; otherwise, <c>false</c>.</returns>
    /// <param name="checkAdTimer">If set to <c>true</c> check ad timer flag.</param>
    /// <param name="checkSession">If set to <c>true</c> check session counter limit.</param>
    /// <param name="checkTutorial">If set to <c>true</c> check tutorial is over.</param>
    public bool HasRewardedVideo(bool checkAdTimer = true, bool checkSession = true, bool checkTutorial = true)
    {
        if (!BuildProfile.Instance.AdvertisementsEnabled)
            return false;

        if (checkAdTimer && !Manager<DataManager>.Instance.Options.AdTimers)
            return false;

        // Sessions are compared with <=, so with EnableAtSessions = 1 rewarded video first becomes
        // available on the second session.
        if (checkSession && HandleData.NumberOfSessions <= EnableAtSessions)
            return false;

        if (checkTutorial && Manager<TutorialManager>.Instance.TutorialChainActive)
            return false;

        // In the editor the provider cache is skipped, so the gates above are the only thing
        // checked there.
        if (Application.isEditor)
            return true;

        // This can also move the rotation entry to another provider that has the ad cached.
        return HasCached(AdvertisementType.RewardedVideo);
    }

    /// <summary>
    /// If is showing any advertisement.
    /// </summary>
    /// <value><c>true</c> if is showing advertisement; otherwise, <c>false</c>.</value>
    public bool IsShowingAdvertisement
    {
        get
        {
            foreach (AdvertisementProvider provider in _providers)
            {
                if (provider.IsShowing)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Gets a value indicating whether ads are enabled.
    /// </summary>
    /// <value><c>true</c> if ads enabled; otherwise, <c>false</c>.</value>
    public bool AdsEnabled
    {
        get
        {
            // First level disabling.
            if (!BuildProfile.Instance.AdvertisementsEnabled)
                return false;

            // Is subscribed disabling.
            if (Manager<SubscriptionManager>.Instance.IsSubscribed)
                return false;

            // First time playing or not passed the amount of sessions.
            if (HandleData.NumberOfSessions <= EnableAtSessions)
                return false;
            // Made an IAP and user don't want ads anymore.
            else if (Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount > 0)
                return false;

            return !Manager<TutorialManager>.Instance.TutorialChainActive;
        }
    }

    /// <summary>
    /// Gets the type of the cached providers.
    /// </summary>
    public Dictionary<AdvertisementType, AdvertisementProvider> CurrentRotation
    {
        get { return _currentRotation; }
    }

    private void Start()
    {
        // Providers are taken from child objects once at start; providers added later are not seen
        // unless Providers is set.
        _providers = GetComponentsInChildren<AdvertisementProvider>().ToList();
        // Holds every enum value, so Init and RandomizeRotation cover each ad type.
        _advertisementTypes = (AdvertisementType[])Enum.GetValues(typeof(AdvertisementType));
    }

    private void Update()
    {
        if (!BuildProfile.Instance.AdvertisementsEnabled)
            return;

        if ((Manager<GameManager>.Instance.CurrentGameState == GameManager.GameState.INGAME))
        {
            // Caching Interstitial
            if (AdsEnabled)
            {
                currentAdsTime += Time.deltaTime;
                // Preloading starts AdsPreloadTime before the loop ends: with 150 and 15, caching
                // is requested every frame from 135 s, and CacheAds skips providers that already
                // have the ad cached.
                if (currentAdsTime >= AdsLoopTime - AdsPreloadTime)
                    CacheAds(AdvertisementType.AdsAndVideoInterstitial);
            }

            // Caching RewardedVideo
            rewardedVideoTime += Time.deltaTime;
            // Rewarded video keeps caching on its own 15 s timer even when AdsEnabled is false,
            // because rewarded ads are offered to players who get no interstitials.
            if (rewardedVideoTime >= RewardedVideoLoopTime)
            {
                CacheAds(AdvertisementType.RewardedVideo);
                // Reset only after a cache request, so requests are at least 15 s apart.
                rewardedVideoTime = 0.0f;
            }            
        }
    }

    /// <summary>
    /// Randomizes the rotation of ad providers.
    /// </summary>
    /// <param name="type">Type of rotation.</param>
    public void RandomizeRotation(AdvertisementType type)
    {
        if (_providers.Count > 0)
        {
            // The roll is 0..99; each active provider covers [sum, sum + its percentage], so with
            // 50/50 the ranges are 0..50 and 50..100.
            int random = UnityEngine.Random.Range(0, 100);

            int priorities = 0;

            foreach (AdvertisementProvider provider in _providers)
            {
                if (!provider.Active) continue;

                // The bounds overlap, so a later provider also matching overwrites the earlier
                // one, and a roll of 50 goes to the second. If the percentages sum below 100, a
                // high roll matches no provider and the previous entry stays.
                if (random >= priorities && random <= provider.PriorityPercentage + priorities)
                {
                    if (_currentRotation.ContainsKey(type))
                        _currentRotation[type] = provider;
                    else
                        _currentRotation.Add(type, provider);
                }

                priorities += provider.PriorityPercentage;
            }
        }
    }

    /// <summary>
    /// Caches the currently network ad.
    /// </summary>
    /// <param name="type">Type.</param>
    public void CacheAds(AdvertisementType type)
    {
        foreach (AdvertisementProvider provider in _providers)
        {
            if (provider.Active && provider.Data.ContainsKey(type))
            {
                // A provider with zero priority is never preloaded, even though it can still be
                // picked as fallback.
                if (provider.Data[type].CanCache && provider.PriorityPercentage > 0)
                {
                    bool cached = provider.HasCached(type);

                    if (cached) 
                        continue;

                    provider.CacheAds(type);
                }
            }
        }
    }

    /// <summary>
    /// Determines whether an ad is cached on rotation or anyone cached.
    /// </summary>
    /// <returns><c>true</c> if this instance has cached the specified type; otherwise, <c>false</c>.</returns>
    /// <param name="type">Type.</param>
    public bool HasCached(AdvertisementType type)
    {
        // With no rotation entry for this type yet, false is returned even when some provider has
        // the ad cached.
        if (!_currentRotation.ContainsKey(type)) return false;
            
        AdvertisementProvider rotationProvider = _currentRotation[type];
        AdvertisementProvider anyCachedProvider = null;

        foreach (AdvertisementProvider provider in _providers)
        {
            if (provider.Active)
            {
                // When more than one provider has it cached, the last one in the list wins.
                if (provider.HasCached(type))
                    anyCachedProvider = provider;
            }
        }

        bool hasCachedRotationProvider = rotationProvider.Active ? rotationProvider.HasCached(type) : false;

        // If rotation provider is not active and a some other providers has cached, set current rotation to cached one.
        if (!hasCachedRotationProvider && anyCachedProvider != null)
            _currentRotation[type] = anyCachedProvider;

        return hasCachedRotationProvider;
    }

    /// <summary>
    /// Shows the type of the ad.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="forced">If set to <c>true</c> forced ignoring timers.</param>
    public void ShowAd(AdvertisementType type, bool forced, Action reward = null)
    {
        // Store reward action.
        rewardAction = reward;

        if (DebugMode)
        {
            Debug.Log(string.Format("[ShowAd] Type: {0} Forced: {1}", type, forced));
            Debug.Log(string.Format("[ShowAd] AdsEnabled: {0} [{1}/{2}]", AdsEnabled, currentAdsTime, AdsLoopTime));
            Debug.Log(string.Format("[ShowAd] BuildProfile.Instance.InterstitialAdsEnabled: {0}", BuildProfile.Instance.AdvertisementsEnabled));
            Debug.Log(string.Format("[ShowAd] SubscriptionManager.Instance.IsSubscribed: {0}", Manager<SubscriptionManager>.Instance.IsSubscribed));
            Debug.Log(string.Format("[ShowAd] HandleData.NumberOfSessions > EnableAtSessions: {0}", HandleData.NumberOfSessions));
            Debug.Log(string.Format("[ShowAd] InAppPurchaseManager.Instance.InAppPurchaseCount: {0}", Manager<InAppPurchaseManager>.Instance.InAppPurchaseCount));
            Debug.Log(string.Format("[ShowAd] TutorialManager.Instance.TutorialChainActive: {0}", Manager<TutorialManager>.Instance.TutorialChainActive));
        }

        // If ad could be shown
        if (forced || (AdsEnabled && currentAdsTime >= AdsLoopTime))
        {
            if (!_currentRotation.ContainsKey(type))
                return;
            
            // Recorded before the show attempt; ResetAdvertisement uses it to allow caching again
            // for this type.
            lastShownAdvertisementType = type;

            AdvertisementProvider provider = _currentRotation[type];

            if (provider.Active && HasCached(type))
            {
                provider.ShowAd(type, forced);
            }
            else
            {
                // When the rotation provider has nothing cached, the first other active provider
                // with a cached ad is used; if none has one, nothing is shown.
                foreach (AdvertisementProvider newProvider in _providers)
                {
                    if (provider != newProvider) 
                    {

                        if (newProvider.Active && newProvider.HasCached(type))
                        {
                            _currentRotation[type] = newProvider;                        
                            newProvider.ShowAd(type, forced);
                            break;
                        }
                    }
                }
            }

            // A new provider is drawn after every show attempt, even a failed one, so the
            // weighting works per show.
            RandomizeRotation(type);         
        }
    }

    /// <summary>
    /// Tries the fallback providers.
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="exceptProvider">Except provider.</param>
    public AdvertisementProvider TryFallback(AdvertisementType type, AdvertisementProvider exceptProvider)
    {
        foreach (AdvertisementProvider provider in _providers)
        {
            if (provider == exceptProvider) continue;

            if (!provider.Active) continue;

            var data = provider.Data.ContainsKey(type) ? provider.Data[type] : null;

            if (data == null) continue;

            // A provider is used as fallback at most once every FallBackTime seconds, so a failing
            // provider is not picked again at once.
            if (DateTime.UtcNow > data.FallbackTime)
            {
                // No break, so the last provider that qualifies wins and every one that qualifies
                // has its timer started.
                _currentRotation[type] = provider;

                if (DebugMode)
                    Debug.Log("[TryFallback] Fallbacking to provider: " + provider.ProviderName + " for type: " + type);

                data.FallbackTime = DateTime.UtcNow.AddSeconds(FallBackTime);
            }
        }

        // Throws KeyNotFoundException if no rotation entry exists for this type and no provider
        // qualified.
        return _currentRotation[type];
    }

    /// <summary>
    /// Setups the advertisement priority.
    /// </summary>
    /// <param name="json">Json.</param>
    public void SetupAdvertisementPriority(string json = null)
    {
        // No parameter was passed, let's try to handle the json, on remote or reseting to local one.
        if (json == null)
        {
            string adsPrior = PlayerPrefs.GetString("AdsPrior", null);

            // If no local json was saved, let's generate the default one.
            if (string.IsNullOrEmpty(adsPrior))
            {
                foreach (AdvertisementProvider provider in _providers)
                {
                    // Integer division: three providers get 33 each, so 99 in total and a roll of
                    // 99 matches no provider.
                    provider.PriorityPercentage = 100 / _providers.Count;

                    provider.Init(_advertisementTypes);

                    if (DebugMode)
                        Debug.Log(string.Format("SetupAdvertisementPriority - Setting up default priority value {0} for provider {1}.", 100 / _providers.Count, provider.ProviderName));
                }

                foreach (AdvertisementType type in _advertisementTypes)
                    RandomizeRotation(type);
                
                return;
            }
            else // Use the local one
                json = adsPrior;
        }
        else// Save remote configuration
            PlayerPrefs.SetString("AdsPrior", json);
        
        ArrayList potionsArray = json.jsonDecode<ArrayList>();

        foreach (Hashtable bonusData in potionsArray)
        {
            foreach (AdvertisementProvider provider in _providers)
            {
                int providerPriority;

                // Providers missing from the json or with a non-numeric priority keep their old
                // percentage and are not initialised here.
                if (bonusData.Get("type") == provider.ProviderName.ToString() && int.TryParse(bonusData.Get("priority"), out providerPriority))
                {
                    provider.PriorityPercentage = providerPriority;

                    provider.Init(_advertisementTypes);

                    if (DebugMode)
                        Debug.Log(string.Format("SetupAdvertisementPriority - Setting up priority value {0} for provider {1}.", providerPriority, provider.ProviderName));
                }                    
            }
        }

        foreach (AdvertisementType type in _advertisementTypes)
            RandomizeRotation(type);
    }

    /// <summary>
    /// Pause game to show ad.
    /// </summary>
    public void PauseGame()
    {
        if (Manager<DataManager>.Instance.Options.MusicEnabled)
            Manager<AudioManager>.Instance.Mute();

        Paused = true;
    }

    /// <summary>
    /// Resume game after ad has gone.
    /// </summary>
    public void ResumeGame()
    {
        // Stops the player's walk so the player does not keep walking when the game comes back
        // from an ad.
        Manager<GameManager>.Instance.Player.StopLinearWalk();

        // Only unmuted when music is enabled, matching PauseGame, so the mute state stays paired.
        if (Manager<DataManager>.Instance.Options.MusicEnabled)
            Manager<AudioManager>.Instance.Unmute();

        Paused = false;
    }

    private void OnApplicationPause(bool paused)
    {
        // Only a return from an ad that was clicked is handled here; the timer is kept, so the
        // interstitial countdown does not restart.
        if (!paused && AdvertisementClicked)
        {
            ResetAdvertisement(false);
            AdvertisementClicked = false;

            // Don't resume the game here, we are in the menu.
        }
    }

    public void ResetAdvertisement(bool resetTime)
    {
        foreach (AdvertisementProvider provider in _providers)
        {
            provider.IsShowing = false;

            // Allow cache again
            if (provider.Data.ContainsKey(lastShownAdvertisementType))
                provider.Data[lastShownAdvertisementType].CanCache = true;
        }

        // Only interstitials restart the loop timer; rewarded video has its own timer.
        if (resetTime && lastShownAdvertisementType == AdvertisementType.AdsAndVideoInterstitial) 
        {
            currentAdsTime = 0;

            if (DebugMode)
                Debug.Log("[ResetAdvertisement] Resetting time of Interstitial ads.");
        }      
    }

    /// <summary>
    /// Gives video reward if a video ad has completed.
    /// </summary>
    public void TryGiveRewardedVideoReward()
    {
        if (CompletedVideoReward)
        {
            // Give reward
            if (rewardAction != null)
                rewardAction();

            // Cleared after use so a reward is given only once per completed video.
            rewardAction = null;

            CompletedVideoReward = false;
        }
    }    
}
