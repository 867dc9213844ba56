/*
 * A progress floater for a TimeEvent that can be finished early with speed-ups, a rewarded ad,
 * pearls or gems, and that switches to a complete button when the event is done. Without pearls,
 * the EnhancableTimers option chooses between the "Active" and "ActivePremium" UIs, once at
 * Initialize and again on each Show. Bounds and sides are kept both for the running UI and for the
 * complete button, and timeEvent.Complete decides which set GetBounds and GetPosition use.
 * UpdateTime refreshes the time, progress, speed-up and pearl counts. Show hides the entity's
 * CLOCK and TICK floaters, and Hide brings them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnhancersProgressBarFloater : ProgressBarFloater
{
    /// <summary>
    /// Banner distance from the centre while the timer runs; completeButtonTitleOffset is used once
    /// the event is complete.
    /// </summary>
    [SerializeField]
    private float progressBarTitleOffset = 146;

    [SerializeField]
    private float completeButtonTitleOffset = 86;

    #region Variables

    private UILabel timeLabel;
    private UILabel speedUpCount;
    private UILabel pearlCount;

    /// <summary>
    /// Assigned through the write-only TimeEvent setter; the bounds, position and speed-up button
    /// code check it for null.
    /// </summary>
    private TimeEvent timeEvent;

    private Bounds completeTimerBounds;
    private Vector3 completeTimerBoundsScale;

    private UILabel bannerTitle;

    private Dictionary<TargetDirections, FloaterSide> completeTimerFloaterSides;

    /// <summary>
    /// Name of the child that holds the running UI; it only changes when pearls are not active.
    /// </summary>
    private string activeUI = "Active";
    /// <summary>
    /// The last ad state that was applied, so the icons are only toggled when the state changes.
    /// </summary>
    private bool showAdvertismentIcon;
    private bool gemsActive;

    private float BannerOffset
    {
        get
        {
            return timeEvent != null && timeEvent.Complete ? completeButtonTitleOffset : progressBarTitleOffset;
        }
    }

    #endregion

    #region Setters

    public TimeEvent TimeEvent
    {
        set
        {
            timeEvent = value;
        }
    }

    #endregion

    #region Getters

    protected override bool FloaterAllowed
    {
        get
        {
            // Any entity that is not a crop plant allows the floater. A crop plant, or a null
            // entity, needs no floater being dragged and a match with the last clicked tile.
            return (entity != null && (entity.Type != Entity.Types.Plant || entity.Plant.Data.Category != PlantData.Categories.Crop)) || (MovingFloaterObject == null && GridData.IsSameTile(worldPosition, Manager<GameManager>.Instance.Player.Controls.LastClickedTile));
        }
    }

    #endregion

    #region Initializing

    public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
    {
        // Without pearls, the option picks the gem UI ("Active") or the premium UI, and only the
        // chosen child is enabled.
        if (!BuildProfile.Instance.PearlsActive) {
            gemsActive = Manager<DataManager>.Instance.Options.EnhancableTimers;
            activeUI = gemsActive ? "Active" : "ActivePremium";
            transform.FindChild("Active").gameObject.SetActive(gemsActive);
            transform.FindChild("ActivePremium").gameObject.SetActive(!gemsActive);
        }

        // The bar is cached under the chosen UI before base.Initialize runs; the other children
        // are cached after it.
        cachedTransforms.Add("Bar", transform.FindChild(activeUI + "/Bar"));

        base.Initialize(_id, _type, _entity, _worldPosition);

        // Structure entities get TargetUIs.All.
        if (entity.Structure != null) {
            targetUI = TargetUIs.All;
        }

        cachedTransforms.Add("Active", CachedTransform.FindChild("Active"));
        cachedTransforms.Add("ActivePremium", CachedTransform.FindChild("ActivePremium"));
        cachedTransforms.Add("Complete", CachedTransform.FindChild("CompleteButton"));
        cachedTransforms.Add("BannerHolder", CachedTransform.FindChild("BannerHolder"));

        cachedTransforms.Add("SpeedUpsButton", cachedTransforms["Active"].FindChild("Payment/SpeedUpsButton"));
        cachedTransforms.Add("FastForwardIcon", cachedTransforms["Active"].FindChild("Payment/SpeedUpsButton/FastForwardIcon"));
        cachedTransforms.Add("AdvertisementIcon", cachedTransforms["Active"].FindChild("Payment/SpeedUpsButton/AdvertisementIcon"));
        cachedTransforms.Add("AdLabel", cachedTransforms["Active"].FindChild("Payment/SpeedUpsButton/Ad"));

        timeLabel = cachedTransforms["Bar"].FindChild("Time").GetComponent<UILabel>();
        speedUpCount = cachedTransforms["Active"].FindChild("Payment/SpeedUpsButton/Count").GetComponent<UILabel>();
        pearlCount = cachedTransforms["Active"].FindChild("Payment/PearlsButton/Count").GetComponent<UILabel>();
        if (!BuildProfile.Instance.PearlsActive) {
            cachedTransforms["Active"].FindChild("Payment/PearlsButton/Count").GetComponent<Label>().UpdateType(Label.Types.GemsText);
            cachedTransforms["Active"].FindChild("Payment/PearlsButton/IconPearl").gameObject.SetActive(false);
            cachedTransforms["Active"].FindChild("Payment/PearlsButton/IconGem").gameObject.SetActive(true);
        }
        
        bannerTitle = cachedTransforms["BannerHolder"].FindChild("Title").GetComponent<UILabel>();

        // The speed-up button shows only when speed-ups are enabled and the intro tutorial is not
        // running; in that case the payment group is shifted to x = -80.
        cachedTransforms["SpeedUpsButton"].gameObject.SetActive(BuildProfile.Instance.SpeedupsActive && !Manager<TutorialManager>.Instance.IntroTutorial);
        if (BuildProfile.Instance.SpeedupsActive && !Manager<TutorialManager>.Instance.IntroTutorial) {
            cachedTransforms["SpeedUpsButton"].parent.localPosition = new Vector3(-80, cachedTransforms["SpeedUpsButton"].parent.localPosition.y, cachedTransforms["SpeedUpsButton"].parent.localPosition.z);
        }
        // Forced so that the icon state is applied even though it matches the default false flag.
        UpdateSpeedUpsButton(true);

        UpdateBanner(Manager<MenuManager>.Instance.WorldMapMenu.Enabled);
    }

    #endregion

    public void HandleComplete()
    {
        cachedTransforms["Active"].gameObject.SetActive(false);
        cachedTransforms["ActivePremium"].gameObject.SetActive(false);
        cachedTransforms["Complete"].gameObject.SetActive(true);

        Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.TimeEventCompleted, timeEvent);

        UpdateBanner(Manager<MenuManager>.Instance.WorldMapMenu.Enabled);
    }

    #region Bounds

    public override void InitializeBounds()
    {
        // Two bound sets are built: one for the running UI and one for the complete button.
        bounds = CreateBounds(ref originalBoundsScale, activeUI);
        completeTimerBounds = CreateBounds(ref completeTimerBoundsScale, "CompleteButton");
    }

    public override void InitializeSides()
    {
        floaterSides = CreateSides(activeUI);
        completeTimerFloaterSides = CreateSides("CompleteButton");
    }

    public override Bounds GetBounds(Vector3 position = default(Vector3))
    {
        UpdateScale(position);

        // A zero position means "use the current local position", so the origin itself cannot be
        // passed as a position.
        bounds.center = position != Vector3.zero ? position : CachedTransform.localPosition;
        bounds.size = originalBoundsScale * CachedTransform.localScale.x;

        completeTimerBounds.center = position != Vector3.zero ? position : CachedTransform.localPosition;
        completeTimerBounds.size = completeTimerBoundsScale * CachedTransform.localScale.x;

        // Both bound sets are updated, but only the one matching the completion state is returned.
        return timeEvent != null && timeEvent.Complete ? completeTimerBounds : bounds;
    }

    public override Vector3 GetPosition()
    {
        // Offsets in the Up direction are also scaled by the entity's FloaterOffset, and all
        // offsets are scaled by the current x scale.
        return (timeEvent != null && timeEvent.Complete ? completeTimerFloaterSides[targetDirection].PositionOffset : floaterSides[targetDirection].PositionOffset)
            * (targetDirection == TargetDirections.Up ? entity.FloaterOffset : 1) * CachedTransform.localScale.x;
    }

    public override Vector3 GetPosition(TargetDirections direction)
    {
        return (timeEvent != null && timeEvent.Complete ? completeTimerFloaterSides[direction].PositionOffset : floaterSides[direction].PositionOffset)
            * (direction == TargetDirections.Up ? entity.FloaterOffset : 1) * CachedTransform.localScale.x;
    }

    public override void UpdateDirection()
    {
        // Both side sets switch together, so the complete button's side is already correct once
        // the event completes.
        if (targetDirection != currentDirection) {
            floaterSides[currentDirection].Disable();
            completeTimerFloaterSides[currentDirection].Disable();
            currentDirection = targetDirection;
            floaterSides[currentDirection].Enable();
            completeTimerFloaterSides[currentDirection].Enable();
        }
    }

    #endregion

    public void UpdateBanner(bool isEnabled)
    {
        // A banner needs both the caller's flag and an entity with a structure.
        isEnabled = isEnabled && entity != null && entity.Structure != null;
        cachedTransforms["BannerHolder"].gameObject.SetActive(isEnabled);

        if (isEnabled) {
            bannerTitle.text = entity.Structure.LocalizedDisplayName;

            switch (targetDirection) {
                case TargetDirections.Up:
                    // For Up, the banner is placed at the negative offset; for every other
                    // direction, at the positive one.
                    cachedTransforms["BannerHolder"].localPosition = new Vector3(0, -BannerOffset);
                    break;

                default:
                    cachedTransforms["BannerHolder"].localPosition = new Vector3(0, BannerOffset);
                    break;
            }
        }
    }

    public void HidePearlCount()
    {
        pearlCount.gameObject.SetActive(false);
        // With the count hidden, both currency icons move to x and y of zero.
        cachedTransforms["Active"].FindChild("Payment/PearlsButton/IconPearl").localPosition = new Vector3(0, 0, -50);
        cachedTransforms["Active"].FindChild("Payment/PearlsButton/IconGem").localPosition = new Vector3(0, 0, -50);
    }

    public override void Show()
    {
        // The base Show runs only when the floater is not enabled yet; the steps below run on
        // every call.
        if (!Enabled) {
            base.Show();
        }

        if (entity.FloaterData.Floaters.ContainsKey("CLOCK") &&
            entity.FloaterData.Floaters["CLOCK"].Enabled) {
            entity.FloaterData.Floaters["CLOCK"].HideObject();
        }

        if (entity.FloaterData.Floaters.ContainsKey("TICK") &&
            entity.FloaterData.Floaters["TICK"].Enabled) {
            entity.FloaterData.Floaters["TICK"].HideObject();
        }

        // While the event runs without pearls, the option is checked again. If the UI choice
        // changed, the children, bounds, sides, bar, time label and slider are rebuilt, and the
        // event redraws its progress.
        if (timeEvent != null && !timeEvent.Complete && !BuildProfile.Instance.PearlsActive) {
            gemsActive = Manager<DataManager>.Instance.Options.EnhancableTimers;
            string uiToActivate = gemsActive ? "Active" : "ActivePremium";
            if (activeUI != uiToActivate) {
                activeUI = uiToActivate;
                transform.FindChild("Active").gameObject.SetActive(gemsActive);
                transform.FindChild("ActivePremium").gameObject.SetActive(!gemsActive);
                bounds = CreateBounds(ref originalBoundsScale, activeUI);
                floaterSides = CreateSides(activeUI);
                cachedTransforms["Bar"] = transform.FindChild(activeUI + "/Bar");
                timeLabel = cachedTransforms["Bar"].FindChild("Time").GetComponent<UILabel>();
                percentageSlider = cachedTransforms["Bar"].GetComponent<UISlider>();
                timeEvent.UpdateProgressBar();
            }
        }
    }

    public override void Hide()
    {
        // As with Show, the base Hide is skipped when the floater is already disabled, but CLOCK
        // and TICK are restored regardless.
        if (Enabled) {
            base.Hide();
        }

        if (entity.FloaterData.Floaters.ContainsKey("CLOCK") &&
            !entity.FloaterData.Floaters["CLOCK"].Enabled) {
            entity.FloaterData.Floaters["CLOCK"].ShowObject();
            entity.FloaterData.Floaters["CLOCK"].UpdatePosition(true);
        }

        if (entity.FloaterData.Floaters.ContainsKey("TICK") &&
            !entity.FloaterData.Floaters["TICK"].Enabled) {
            entity.FloaterData.Floaters["TICK"].ShowObject();
            entity.FloaterData.Floaters["TICK"].UpdatePosition(true);
        }
    }

	protected override void OnValueChange()
	{
		// The banner is refreshed before the base handles the change.
		UpdateBanner(Manager<MenuManager>.Instance.WorldMapMenu.Enabled);
		base.OnValueChange();
	}

	public void UpdateTime(int elapsed, int duration)
    {
        // Shows the remaining time and sets the fraction done. For example, elapsed 30 and
        // duration 120 show 90 and set percentage to 0.25.
        timeLabel.text = (duration - elapsed).ToTime(true);
        percentage = (float)elapsed / duration;
        UpdateSpeedUpsButton();

        // Pearl cost when pearls are active, gem cost otherwise; when IsNeutral reports true, the
        // count is hidden rather than shown.
        int pearlsAmount = BuildProfile.Instance.PearlsActive ? timeEvent.PearlsRequired(true) : timeEvent.GemsRequired(true);
        if (pearlsAmount.IsNeutral()) {
            HidePearlCount();
        }
        else {
            pearlCount.text = "" + pearlsAmount;
        }

        UpdateProgress();
    }

    public void CompleteTimer() 
    {
        // Completes the event manually and then clears it, passing true for both flags.
        timeEvent.ManualComplete();
        timeEvent.ClearOnComplete(true, true);
    }

    public void EnhanceWithSpeedUps()
    {
        timeEvent.EnhanceWithSpeedUps();
        UpdateNotifications();
    }
    
    public void EnhanceWithPearls()
    {
        // Scheduled notifications are cancelled only on the pearl path; the gem path does not
        // cancel them.
        if (BuildProfile.Instance.PearlsActive) {
            timeEvent.EnhanceWithPearls();
            UpdateNotifications();
        }
        else {
            timeEvent.EnhanceWithGems();
        }
    }

    private void UpdateNotifications()
    {
        // An exact type comparison, so subclasses of these event types do not match.
        if (timeEvent.GetType() == typeof(TimeEventUpgrade)) {
            Manager<NotificationManager>.Instance.CancelScheduledNotification(ScheduledNotification.NotificationType.UpgradeComplete);
        }
        else if (timeEvent.GetType() == typeof(TimeEventEvolve)) {
            Manager<NotificationManager>.Instance.CancelScheduledNotification(ScheduledNotification.NotificationType.EvolveComplete);
        }
    }

    private void UpdateSpeedUpsButton(bool forced = false)
    {
        // Update speedup button UI
        bool isAdAvailable = Manager<AdvertisementManager>.Instance.HasRewardedVideo(true);
        // The ad replaces the count when a rewarded video is available and the speed-ups still
        // needed are at most Constants.REWARDED_VIDEO_SPEEDUPS.
        bool showAdvertisement = timeEvent != null && timeEvent.SpeedUpsRequired(true) <= Constants.REWARDED_VIDEO_SPEEDUPS && isAdAvailable;
        if (!showAdvertisement) {
            // With no event, the count shows "0".
            speedUpCount.text = timeEvent != null ? "" + timeEvent.SpeedUpsRequired(true) : "0";
        }

        // Toggling the icons and the count only on a change, or when forced, avoids touching the
        // UI on every update.
        if (showAdvertismentIcon != showAdvertisement || forced) {
            cachedTransforms["FastForwardIcon"].gameObject.SetActive(!showAdvertisement);
            speedUpCount.gameObject.SetActive(!showAdvertisement);
            cachedTransforms["AdvertisementIcon"].gameObject.SetActive(showAdvertisement);
            cachedTransforms["AdLabel"].gameObject.SetActive(showAdvertisement);
            showAdvertismentIcon = showAdvertisement;
        }
    }
}
