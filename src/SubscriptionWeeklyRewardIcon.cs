/*
 * Shows a weekly subscription reward as either one badge ("Single") or two side-by-side badges
 * ("Double"). InitializeBase wraps child transforms in SubscriptionWeeklyRewardBadgeHighlight
 * objects stored by key. UpdateIcon shows the layout that matches HighlightType and feeds each
 * badge its reward through UpdateReward. UpdateReward turns the highlightable type into a currency
 * badge, an XP badge or an item badge.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Description:
/// Handles the events of a icon that displays a weekly subscription reward.
/// </summary>
public class SubscriptionWeeklyRewardIcon : UIObject
{
    #region Variables Declaration

    Dictionary<string, SubscriptionWeeklyRewardBadgeHighlight> highlights = new Dictionary<string, SubscriptionWeeklyRewardBadgeHighlight>();
    
    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add("Single", CachedTransform.FindChild("Content/Single"));
        cachedTransforms.Add("Double", CachedTransform.FindChild("Content/Double"));

        // Both side transforms sit under the "Double" child, so that child must be cached first.
        cachedTransforms.Add("LeftHighlight", cachedTransforms["Double"].FindChild("Left"));
        cachedTransforms.Add("RightHighlight", cachedTransforms["Double"].FindChild("Right"));

        highlights.Add("Single", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["Single"]));
        // The "Left" badge wraps the child named Right, and the "Right" badge wraps the child
        // named Left, so data passed under "Left" appears on the Right transform.
        highlights.Add("Left", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["RightHighlight"]));
        highlights.Add("Right", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["LeftHighlight"]));
    }

    public void UpdateIcon(SubscriptionWeeklyReward subscriptionWeeklyReward)
    {
        // For a highlight type other than Single or Double, both layouts are hidden and the switch
        // below does nothing.
        cachedTransforms["Single"].gameObject.SetActive(subscriptionWeeklyReward.HighlightType == SubscriptionWeeklyReward.HighlightTypes.Single);
        cachedTransforms["Double"].gameObject.SetActive(subscriptionWeeklyReward.HighlightType == SubscriptionWeeklyReward.HighlightTypes.Double);

        switch (subscriptionWeeklyReward.HighlightType)
        {
            case SubscriptionWeeklyReward.HighlightTypes.Single:
                // The single layout uses only the left-side data.
                UpdateReward("Single", subscriptionWeeklyReward.LeftHighlight, subscriptionWeeklyReward.LeftItemHighlight);
                break;

            case SubscriptionWeeklyReward.HighlightTypes.Double:
                UpdateReward("Left", subscriptionWeeklyReward.LeftHighlight, subscriptionWeeklyReward.LeftItemHighlight);
                UpdateReward("Right", subscriptionWeeklyReward.RightHighlight, subscriptionWeeklyReward.RightItemHighlight);
                break;
        }
    }

    private void UpdateReward(string id, SubscriptionWeeklyReward.HighlightableObjectTypes highlightObjectType, string itemHighlight)
    {
        // XP uses the parameterless badge. itemHighlight is read only in the Item case. Any other
        // type leaves the badge unchanged.
        switch (highlightObjectType)
        {
            case SubscriptionWeeklyReward.HighlightableObjectTypes.Gems:
                highlights[id].UpdateBadge(Currency.Types.Gems);
                break;
            case SubscriptionWeeklyReward.HighlightableObjectTypes.Pearls:
                highlights[id].UpdateBadge(Currency.Types.Pearls);
                break;
            case SubscriptionWeeklyReward.HighlightableObjectTypes.SpeedUps:
                highlights[id].UpdateBadge(Currency.Types.SpeedUps);
                break;
            case SubscriptionWeeklyReward.HighlightableObjectTypes.XP:
                highlights[id].UpdateBadge();
                break;
            case SubscriptionWeeklyReward.HighlightableObjectTypes.Item:
                // itemHighlight is used as the key into the item resources, whose component the
                // badge displays.
                highlights[id].UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[itemHighlight].Component);
                break;
        }
    }

    #endregion
}
