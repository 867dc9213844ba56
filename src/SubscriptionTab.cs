/*
 * Drives the subscription screen, which has two pages: a subscribe page when the player has no
 * subscription, and a subscribed page with end date, weekly rewards and renewal options otherwise.
 * InitializeBase caches transforms, builds badge pools sized from SubscriptionManager data and
 * fits the drag camera's viewport. Initialize fills one-time texts and binds the option widgets.
 * Enable picks the page and refreshes the badges each time the tab opens. Instant-reward badges
 * live in two parallel lists, one per page, filled in step through the shared rewardIndex cursor.
 * The Focus methods scroll the panel to fixed heights.
 */
using Pathfinding.Serialization.JsonFx;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SubscriptionTab : Tab
{
  [SerializeField]
  private GameObject weeklyRewardIconPrefab;
  [SerializeField]
  protected GameObject weeklyRewardBadgePrefab;
  [SerializeField]
  protected GameObject rewardBadgePrefab;
  [SerializeField]
  private float subscribeFocusHeight;
  [SerializeField]
  private float learnMoreFocusHeight;
  [SerializeField]
  private float renewFocusHeight;
  /// <summary>
  /// Local y given to the subscribed page's footer for lifetime subscribers, whose renewal sections
  /// are hidden.
  /// </summary>
  [SerializeField]
  private float lifeTimeDisclaimerHeight = -365f;
  private SubscriptionWeeklyRewardIcon weeklyRewardIcon;
  protected List<SubscriptionWeeklyRewardBadge> weeklyRewardBadges = new List<SubscriptionWeeklyRewardBadge>();
  protected List<RewardBadge> rewardSubscribeBadges = new List<RewardBadge>();
  protected List<RewardBadge> rewardSubscribedBadges = new List<RewardBadge>();
  protected UIGrid rewardSubscribeGrid;
  protected UIPanel rewardSubscribePanel;
  protected UIGrid rewardSubscribedGrid;
  protected UIPanel rewardSubscribedPanel;
  protected UIPanel subscriptionPanel;
  protected UIScrollView subscriptionScrollView;
  protected Vector3 rewardSubscribePanelPosition = Vector3.zero;
  protected Vector3 rewardSubscribedPanelPosition = Vector3.zero;
  protected Vector3 subscriptionPanelPosition = Vector3.zero;
  private LocalizedObject endDateLocalizedObject;
  private LocalizedObject headerLocalizedObject;
  /// <summary>
  /// Next free slot in both instant-reward badge lists. UpdateRewards resets it to 0; UpdateItems
  /// continues from it unless asked to reset.
  /// </summary>
  protected int rewardIndex;
  /// <summary>
  /// Serves both as the child path segment and as the cachedTransforms key for the subscribe page.
  /// </summary>
  private string subscribePathName = "SubscribePremium";
  /// <summary>
  /// Original camera rect x values and widths, one entry per drag camera in argument order. They
  /// are captured on the first UpdateDragCameras call, so later rescales start from the unscaled
  /// values.
  /// </summary>
  private List<float> cachedXs = new List<float>();
  private List<float> cachedWidths = new List<float>();

  public override void InitializeBase()
  {
    base.InitializeBase();
    cachedTransforms.Add("SubscriptionPanel", CachedTransform.FindChild("SubscriptionPanel"));
    cachedTransforms.Add(subscribePathName, CachedTransform.FindChild(string.Format("SubscriptionPanel/{0}", subscribePathName)));
    cachedTransforms.Add("Subscribed", CachedTransform.FindChild("SubscriptionPanel/Subscribed"));
    cachedTransforms.Add("RewardSubscribeGrid", CachedTransform.FindChild(string.Format("SubscriptionPanel/{0}/03_InstantReward/RewardPanel/RewardGrid", subscribePathName)));
    cachedTransforms.Add("RewardSubscribedGrid", CachedTransform.FindChild("SubscriptionPanel/Subscribed/04_InstantReward/RewardPanel/RewardGrid"));
    cachedTransforms.Add("WeeklyRewardGrid", CachedTransform.FindChild("SubscriptionPanel/Subscribed/02_WeeklyReward/RewardPanel/RewardTable"));
    cachedTransforms.Add("EndDate", cachedTransforms["Subscribed"].FindChild("01_Header/Duration"));
    cachedTransforms.Add("WeeklyRewardIconHolder", CachedTransform.FindChild("SubscriptionPanel/Subscribed/01_Header/WeeklyRewardIconHolder"));
    cachedTransforms.Add("WelcomeGift", cachedTransforms[subscribePathName].FindChild("03_InstantReward/Title"));
    cachedTransforms.Add("ResubscribeGift", cachedTransforms["Subscribed"].FindChild("04_InstantReward/Title"));
    cachedTransforms.Add("SubscriptionsSubscribed", cachedTransforms["Subscribed"].FindChild("03_Subscriptions"));
    cachedTransforms.Add("InstantRewardSubscribed", cachedTransforms["Subscribed"].FindChild("04_InstantReward"));
    cachedTransforms.Add("Footer", cachedTransforms["Subscribed"].FindChild("05_Footer"));
    cachedTransforms.Add("RenewSubscriptionTitle", cachedTransforms["Subscribed"].FindChild("01_Header/Title"));
    cachedTransforms.Add("RenewSubscriptionButton", cachedTransforms["Subscribed"].FindChild("01_Header/RenewSubscriptionButton"));
    cachedTransforms.Add("VIPIcon", cachedTransforms["Subscribed"].FindChild("01_Header/VIP"));
    // Both pages' footers start hidden.
    cachedTransforms[subscribePathName].FindChild("07_Footer").gameObject.SetActive(false);
    cachedTransforms["Footer"].gameObject.SetActive(false);
    weeklyRewardIcon = InitializeObject(weeklyRewardIconPrefab, "SubscriptionWeeklyRewardIcon", cachedTransforms["WeeklyRewardIconHolder"], default(Vector3)) as SubscriptionWeeklyRewardIcon;
    rewardSubscribePanel = cachedTransforms["RewardSubscribeGrid"].parent.GetComponent<UIPanel>();
    rewardSubscribeGrid = cachedTransforms["RewardSubscribeGrid"].GetComponent<UIGrid>();
    // The starting panel positions are stored so that Enable, UpdateItems and the Focus methods
    // can scroll back relative to them.
    rewardSubscribePanelPosition = rewardSubscribePanel.cachedTransform.localPosition;
    rewardSubscribedPanel = cachedTransforms["RewardSubscribedGrid"].parent.GetComponent<UIPanel>();
    rewardSubscribedGrid = cachedTransforms["RewardSubscribedGrid"].GetComponent<UIGrid>();
    rewardSubscribedPanelPosition = rewardSubscribedPanel.cachedTransform.localPosition;
    subscriptionPanel = cachedTransforms["SubscriptionPanel"].GetComponent<UIPanel>();
    subscriptionScrollView = cachedTransforms["SubscriptionPanel"].GetComponent<UIScrollView>();
    subscriptionPanelPosition = subscriptionPanel.cachedTransform.localPosition;
    endDateLocalizedObject = cachedTransforms["EndDate"].FindChild("EndDate").GetComponent<LocalizedObject>();
    headerLocalizedObject = cachedTransforms[subscribePathName].FindChild("01_Header/Text/Reasons").GetComponent<LocalizedObject>();
    // The badge pools are created once, at these sizes, and never grown. Every later fill indexes
    // into them, so a reward must fit within BadgeCount badges and the weekly list within
    // WeeksVisible.
    InitializeObjects(rewardSubscribeBadges, Manager<SubscriptionManager>.Instance.InstantReward.CurrentReward.BadgeCount, rewardBadgePrefab, cachedTransforms["RewardSubscribeGrid"], default(Vector3));
    InitializeObjects(rewardSubscribedBadges, Manager<SubscriptionManager>.Instance.InstantReward.CurrentReward.BadgeCount, rewardBadgePrefab, cachedTransforms["RewardSubscribedGrid"], default(Vector3));
    InitializeObjects(weeklyRewardBadges, Manager<SubscriptionManager>.Instance.WeeklyRewards.WeeksVisible, weeklyRewardBadgePrefab, cachedTransforms["WeeklyRewardGrid"], default(Vector3));
    // Lays out the newly created badges in their grids.
    rewardSubscribeGrid.Reposition();
    rewardSubscribedGrid.Reposition();
    // The first call records the camera's original rect; UpdateResolution repeats the rescale from
    // those cached values.
    UpdateDragCameras(dragCamera, CachedTransform.FindChild("SubscriptionCamera").GetComponent<UICamera>());
  }

  public override void UpdateResolution()
  {
    UpdateDragCameras(dragCamera, CachedTransform.FindChild("SubscriptionCamera").GetComponent<UICamera>());
  }

  protected override void Initialize()
  {
    // The initialized guard makes this body run once. That matters because the title's placeholder
    // below is replaced in place and would be gone on a second pass.
    if (!initialized)
    {
      base.Initialize();
      Transform transform = CachedTransform.FindChild(string.Format("SubscriptionPanel/{0}/05_Perks/StoreDiscount", subscribePathName));
      transform.FindChild("Discount").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, Manager<SubscriptionManager>.Instance.InstantReward.DiscountPercentageFormatted);
      transform.FindChild("Perk/Title").GetComponent<UILabel>().text = transform.FindChild("Perk/Title").GetComponent<UILabel>().text.Replace("[storeDiscount]", Manager<SubscriptionManager>.Instance.InstantReward.DiscountPercentageFormatted);
      // Reads Subscriptions[0], so at least one subscription must exist.
      CachedTransform.FindChild(string.Format("SubscriptionPanel/{0}/04_Information/Description", subscribePathName)).GetComponent<LocalizedObject>().UpdateLabel(string.Empty, Manager<SubscriptionManager>.Instance.Subscriptions[0].PearlReward.ToString());
      // Binds the option widgets on both pages to the same subscription list.
      InitializeSubscriptions(string.Format("{0}/02_Subscriptions/", subscribePathName));
      InitializeSubscriptions("Subscribed/03_Subscriptions/");
    }
  }

  private void InitializeSubscriptions(string path)
  {
    for (int index = 0; index < Manager<SubscriptionManager>.Instance.Subscriptions.Count; index++)
    {
      // The child name is built from the option number, for example index 0 gives
      // "01_SubscriptionOption" and index 1 gives "02_SubscriptionOption". Options with no
      // matching child are skipped.
      Transform transform = CachedTransform.FindChild("SubscriptionPanel").FindChild(path + "0" + (index + 1) + "_SubscriptionOption");
      if (transform != null)
        transform.GetComponent<SubscriptionOption>().Subscription = Manager<SubscriptionManager>.Instance.Subscriptions[index];
    }
  }

  /// <summary>
  /// Rescales each drag camera's viewport for the current ResolutionFactor. Example with
  /// DefaultWidth 1000, factor 2, cached x 0.2 and width 0.8: x = 0.2 / 2 = 0.1; hiddenWidth = 1000 - 800
  /// = 200; width = (2000 - 200) / 2000 = 0.9.
  /// </summary>
  protected void UpdateDragCameras(params UICamera[] dragCameras)
  {
    for (int index = 0; index < dragCameras.Length; ++index)
    {
      UICamera dragCamera = dragCameras[index];
      // Only the first call appends to the caches, so the number and order of cameras passed must
      // stay the same on later calls.
      if (!isCached)
      {
        cachedXs.Add(dragCamera.GetComponent<Camera>().rect.x);
        cachedWidths.Add(dragCamera.GetComponent<Camera>().rect.width);
      }
      float originalX = cachedXs[index];
      float originalWidth = cachedWidths[index];
      float x = originalX / Manager<MenuManager>.Instance.ResolutionFactor;
      // hiddenWidth is the stretch of DefaultWidth that the viewport leaves uncovered. It is kept
      // constant in units while the total width grows by the factor.
      float hiddenWidth = Manager<MenuManager>.Instance.Root.DefaultWidth - originalWidth * Manager<MenuManager>.Instance.Root.DefaultWidth;
      float width = (Manager<MenuManager>.Instance.Root.DefaultWidth * Manager<MenuManager>.Instance.ResolutionFactor - hiddenWidth) / (Manager<MenuManager>.Instance.Root.DefaultWidth * Manager<MenuManager>.Instance.ResolutionFactor);
      // Only x and width change; y and height keep the camera's current values.
      dragCamera.GetComponent<Camera>().rect = new Rect(x, dragCamera.GetComponent<Camera>().rect.y, width, dragCamera.GetComponent<Camera>().rect.height);
    }
    isCached = true;
  }

  public override void Enable()
  {
    base.Enable();
    // Exactly one of the two pages is active, chosen by IsSubscribed.
    cachedTransforms[subscribePathName].gameObject.SetActive(!Manager<SubscriptionManager>.Instance.IsSubscribed);
    cachedTransforms["Subscribed"].gameObject.SetActive(Manager<SubscriptionManager>.Instance.IsSubscribed);
    headerLocalizedObject.UpdateLabel(string.Empty, Constants.STEAM_PREMIUM_VIP_REWARD);
    if (Manager<SubscriptionManager>.Instance.IsSubscribed)
    {
      endDateLocalizedObject.UpdateLabel(string.Empty, Manager<SubscriptionManager>.Instance.SubscriptionEndDateFormatted);
      cachedTransforms["EndDate"].GetComponent<CenterContent>().Center();
      // Lifetime subscribers get no renewal options, end date or resubscribe gift. A VIP icon is
      // shown instead, and the footer is moved to lifeTimeDisclaimerHeight.
      if (Manager<SubscriptionManager>.Instance.LifeTimeSubscription)
      {
        cachedTransforms["SubscriptionsSubscribed"].gameObject.SetActive(false);
        cachedTransforms["InstantRewardSubscribed"].gameObject.SetActive(false);
        cachedTransforms["RenewSubscriptionTitle"].gameObject.SetActive(false);
        cachedTransforms["RenewSubscriptionButton"].gameObject.SetActive(false);
        cachedTransforms["VIPIcon"].gameObject.SetActive(true);
        cachedTransforms["EndDate"].gameObject.SetActive(false);
        cachedTransforms["Footer"].localPosition = new Vector3(cachedTransforms["Footer"].localPosition.x, lifeTimeDisclaimerHeight, cachedTransforms["Footer"].localPosition.z);
      }
      else
        cachedTransforms["ResubscribeGift"].GetComponent<CenterContent>().Center();
      UpdateWeeklyRewards();
    }
    else
      cachedTransforms["WelcomeGift"].GetComponent<CenterContent>().Center();
    // Each open scrolls the page back to its stored start position with no clip offset.
    subscriptionPanel.cachedTransform.localPosition = subscriptionPanelPosition;
    subscriptionPanel.clipOffset = Vector2.zero;
    // Both badge lists are refreshed, including the one on the hidden page.
    UpdateRewards(Manager<SubscriptionManager>.Instance.InstantReward.CurrentReward);
  }

  private void UpdateWeeklyRewards()
  {
    // Every weekly badge is disabled first, and the loop then refills from index 0. Each badge's
    // number is FirstWeeklyReward plus its index; for example, with FirstWeeklyReward 5 the badges
    // read 5, 6, 7.
    weeklyRewardBadges.HandleAction(b => b.Disable());
    for (int visibleWeek = 0; visibleWeek < Manager<SubscriptionManager>.Instance.WeeklyRewards.WeeksVisible.Max(Manager<SubscriptionManager>.Instance.WeeklyRewards.VisibleWeeklyRewards.Count); ++visibleWeek)
      weeklyRewardBadges[visibleWeek].UpdateBadge(Manager<SubscriptionManager>.Instance.WeeklyRewards.VisibleWeeklyRewards[visibleWeek], Manager<SubscriptionManager>.Instance.WeeklyRewards.FirstWeeklyReward + visibleWeek, weeklyRewardIcon);
  }

  protected void UpdateRewards(Reward reward)
  {
    // Clears every badge, then fills slots in a fixed order: XP, gems, pearls, speed-ups, then
    // items.
    rewardSubscribeBadges.ForEach(b => b.Disable());
    rewardSubscribedBadges.ForEach(b => b.Disable());
    // With no reward all badges stay hidden, and UpdateItems is not called, so the reward panels
    // are not scrolled back or repositioned.
    if (!reward.HasReward)
      return;
    rewardIndex = 0;
    if (reward.XPReward > 0)
    {
      rewardSubscribeBadges[rewardIndex].UpdateBadge(reward.XPReward);
      rewardSubscribedBadges[rewardIndex].UpdateBadge(reward.XPReward);
      ++rewardIndex;
    }
    if (reward.GemRewardExists)
    {
      rewardSubscribeBadges[rewardIndex].UpdateBadge(Currency.Types.Gems, reward.GemRewardProcessed);
      rewardSubscribedBadges[rewardIndex].UpdateBadge(Currency.Types.Gems, reward.GemRewardProcessed);
      ++rewardIndex;
    }
    if (reward.PearlRewardExists)
    {
      rewardSubscribeBadges[rewardIndex].UpdateBadge(Currency.Types.Pearls, reward.PearlReward);
      rewardSubscribedBadges[rewardIndex].UpdateBadge(Currency.Types.Pearls, reward.PearlReward);
      ++rewardIndex;
    }
    if (reward.SpeedUpRewardExists)
    {
      rewardSubscribeBadges[rewardIndex].UpdateBadge(Currency.Types.SpeedUps, reward.SpeedUpReward);
      rewardSubscribedBadges[rewardIndex].UpdateBadge(Currency.Types.SpeedUps, reward.SpeedUpReward);
      ++rewardIndex;
    }
    // Items are appended after the currency badges because rewardIndex carries over without a
    // reset.
    UpdateItems(reward.RewardedItems, true, false);
  }

  protected void UpdateItems(List<ItemReward> rewardedItems, bool rewarded = true, bool reset = false)
  {
    // With reset, items fill the badges from slot 0 after all badges are cleared; without it they
    // continue after what is already shown.
    if (reset)
    {
      rewardIndex = 0;
      rewardSubscribeBadges.ForEach(b => b.Disable());
      rewardSubscribedBadges.ForEach(b => b.Disable());
    }
    for (int index = 0; index < rewardedItems.Count; ++index)
    {
      // The badge's component is looked up by the item's ID in the ItemSystem resources, and the
      // rewarded flag is passed through to the badge.
      rewardSubscribeBadges[rewardIndex].UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[rewardedItems[index].ID].Component, rewardedItems[index].Stacks, rewarded);
      rewardSubscribedBadges[rewardIndex].UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[rewardedItems[index].ID].Component, rewardedItems[index].Stacks, rewarded);
      ++rewardIndex;
    }
    // Scrolls both reward panels back to their stored positions, then re-lays out the grids for
    // the badges now enabled.
    rewardSubscribePanel.cachedTransform.localPosition = rewardSubscribePanelPosition;
    rewardSubscribePanel.clipOffset = Vector2.zero;
    rewardSubscribedPanel.cachedTransform.localPosition = rewardSubscribedPanelPosition;
    rewardSubscribedPanel.clipOffset = Vector2.zero;
    rewardSubscribeGrid.Reposition();
    rewardSubscribedGrid.Reposition();
  }

  public void FocusSubscription()
  {
    subscriptionScrollView.ResetData();
    // Moving the panel down by the focus height while offsetting clipOffset up by the same amount
    // shifts the visible window, as NGUI scrolling does. For example, a renewFocusHeight of 300
    // gives a y of start minus 300 and a clipOffset y of 300. The height used depends on which
    // page is showing.
    subscriptionPanel.cachedTransform.localPosition = subscriptionPanelPosition - new Vector3(0.0f, Manager<SubscriptionManager>.Instance.IsSubscribed ? renewFocusHeight : subscribeFocusHeight, 0.0f);
    subscriptionPanel.clipOffset = new Vector2(0.0f, Manager<SubscriptionManager>.Instance.IsSubscribed ? renewFocusHeight : subscribeFocusHeight);
  }

  public void FocusInformation()
  {
    subscriptionScrollView.ResetData();
    // Same shift as FocusSubscription, using learnMoreFocusHeight on either page.
    subscriptionPanel.cachedTransform.localPosition = subscriptionPanelPosition - new Vector3(0.0f, learnMoreFocusHeight, 0.0f);
    subscriptionPanel.clipOffset = new Vector2(0.0f, learnMoreFocusHeight);
  }

  public void OpenDisclaimer()
  {
    Manager<MenuManager>.Instance.OpenWebPage("http://support.example/customer/portal/articles/1727053-information-about-vip-subscriptions", false);
  }
}
