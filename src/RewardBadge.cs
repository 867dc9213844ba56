/*
 * Builds and drives several UI widgets that show rewards, resource levels and tutorial text.
 * RewardBadge looks up its child transforms and labels once in InitializeBase; each display call
 * then switches on the panel for one kind of reward (surprise, item, currency or XP) and hides the
 * rest. The double-reward flow keeps a Reward and a currency type in fields, so
 * ShowDoubleCurrencyBadge, HandleDoubleReward and ProcessDoubleReward can pass the same reward
 * across an ad callback. SubscriptionWeeklyRewardBadge builds three
 * SubscriptionWeeklyRewardBadgeHighlight helpers and sends each week's highlight types to them.
 * ResourceIndicatorBar maps an amount-to-maximum ratio onto a slider, colours and a pointer
 * height. TextBar slides a tutorial text panel up and down with coroutines that run one at a time
 * through a small queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardBadge : UIObject
{
    /// <summary>
    /// Subtracted from ObjectHolder's restored local position, moving it 26 units down, when a
    /// single item is shown without a view button.
    /// </summary>
    private Vector3 objectOffset = new Vector3(0f, 26f, 0f);
    /// <summary>
    /// Replaces ObjectHolder's local scale in the same case as objectOffset.
    /// </summary>
    private Vector3 objectScale = new Vector3(200f, 200f, 200f);

    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;

    protected UILabel titleLabel;
    protected UILabel subtitleLabel;
    private UILabel descriptionLabel;

    private UILabel gemAmountLabel;
    private UILabel pearlAmountLabel;
    private UILabel speedUpsAmountLabel;

    private UILabel gemDoubleAmountLabel;
    private UILabel pearlDoubleAmountLabel;
    private UILabel speedUpsDoubleAmountLabel;

    private UILabel itemAmountLabel;

    private UILabel xpLabel;

    protected LocalizedObject subtitleLocalizedObject;

    /// <summary>
    /// Snapshot of ObjectHolder's local transform taken in InitializeBase. UpdateBadge(Item)
    /// restores it before applying the offset, so repeated calls do not keep lowering the object.
    /// </summary>
    private OriginalTransform original;
    private Item item;

    /// <summary>
    /// True while the back (description) side is showing. Only ToggleInformation flips it.
    /// </summary>
    protected bool showInformation;

    private Action doubleRewardEvent;
    /// <summary>
    /// Set by ShowDoubleCurrencyBadge and HideDoubleCurrencyBadge. ProcessDoubleReward reads it to
    /// choose which multiplier to double.
    /// </summary>
    private Currency.Types currentCurrencyType;
    /// <summary>
    /// Non-null only after ShowDoubleCurrencyBadge. While it is null, UpdateBadge(currency) never
    /// shows the double panel and ProcessDoubleReward does nothing.
    /// </summary>
    private Reward currentReward;

    /// <summary>
    /// Entries such as Item, Front, ObjectHolder and DoubleCurrency must be added before the
    /// entries found beneath them, because later lookups read them back from the dictionary.
    /// Dictionary.Add throws if a key is added twice, so this must run once per instance.
    /// </summary>
    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add("Surprise", CachedTransform.FindChild("Content/Surprise"));

        cachedTransforms.Add("Item", CachedTransform.FindChild("Content/Item"));
        cachedTransforms.Add("XP", CachedTransform.FindChild("Content/XP"));
        cachedTransforms.Add("XPAmount", CachedTransform.FindChild("Content/XP/Amount"));
        cachedTransforms.Add("Back", cachedTransforms["Item"].FindChild("Back"));
        cachedTransforms.Add("Front", cachedTransforms["Item"].FindChild("Front"));
        cachedTransforms.Add("ObjectHolder", cachedTransforms["Front"].FindChild("ObjectHolder"));
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
        cachedTransforms.Add("ViewButton", cachedTransforms["Front"].FindChild("ViewButton"));

        cachedTransforms.Add("Currency", CachedTransform.FindChild("Content/Currency"));
        cachedTransforms.Add("GemsAmount", CachedTransform.FindChild("Content/Currency/Gems/Amount"));
        cachedTransforms.Add("PearlsAmount", CachedTransform.FindChild("Content/Currency/Pearls/Amount"));
        cachedTransforms.Add("SpeedUpsAmount", CachedTransform.FindChild("Content/Currency/SpeedUps/Amount"));
        cachedTransforms.Add("Gems", cachedTransforms["Currency"].FindChild("Gems"));
        cachedTransforms.Add("Pearls", cachedTransforms["Currency"].FindChild("Pearls"));
        cachedTransforms.Add("SpeedUps", cachedTransforms["Currency"].FindChild("SpeedUps"));

        cachedTransforms.Add("DoubleCurrency", CachedTransform.FindChild("Content/DoubleCurrency"));
        cachedTransforms.Add("DoubleGemsAmount", CachedTransform.FindChild("Content/DoubleCurrency/Gems/Amount"));
        cachedTransforms.Add("DoublePearlsAmount", CachedTransform.FindChild("Content/DoubleCurrency/Pearls/Amount"));
        cachedTransforms.Add("DoubleSpeedUpsAmount", CachedTransform.FindChild("Content/DoubleCurrency/SpeedUps/Amount"));
        cachedTransforms.Add("DoubleGems", cachedTransforms["DoubleCurrency"].FindChild("Gems"));
        cachedTransforms.Add("DoublePearls", cachedTransforms["DoubleCurrency"].FindChild("Pearls"));
        cachedTransforms.Add("DoubleSpeedUps", cachedTransforms["DoubleCurrency"].FindChild("SpeedUps"));
        cachedTransforms.Add("DoubleButton", cachedTransforms["DoubleCurrency"].FindChild("DoubleButton"));
        cachedTransforms.Add("RedeemedButton", cachedTransforms["DoubleCurrency"].FindChild("RedeemedButton"));

        titleLabel = cachedTransforms["Item"].FindChild("Title").GetComponent<UILabel>();
        subtitleLabel = cachedTransforms["Item"].FindChild("Subtitle").GetComponent<UILabel>();
        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
        descriptionLabel = cachedTransforms["Back"].FindChild("Description").GetComponent<UILabel>();
        itemAmountLabel = cachedTransforms["Front"].FindChild("Amount").GetComponent<UILabel>();
        xpLabel = cachedTransforms["XPAmount"].GetComponent<UILabel>();
        gemAmountLabel = cachedTransforms["GemsAmount"].GetComponent<UILabel>();
        pearlAmountLabel = cachedTransforms["PearlsAmount"].GetComponent<UILabel>();
        speedUpsAmountLabel = cachedTransforms["SpeedUpsAmount"].GetComponent<UILabel>();
        gemDoubleAmountLabel = cachedTransforms["DoubleGemsAmount"].GetComponent<UILabel>();
        pearlDoubleAmountLabel = cachedTransforms["DoublePearlsAmount"].GetComponent<UILabel>();
        speedUpsDoubleAmountLabel = cachedTransforms["DoubleSpeedUpsAmount"].GetComponent<UILabel>();
        subtitleLocalizedObject = cachedTransforms["Item"].FindChild("Subtitle").GetComponent<LocalizedObject>();

        // Captured after the lookups above and before any display call changes ObjectHolder, so it
        // holds the prefab's authored transform.
        original = new OriginalTransform(cachedTransforms["ObjectHolder"], true);

        InitializeHeads(false);

        // The badge stays hidden until a display method calls Enable.
        Disable();
    }

    /// <summary>
    /// Shows only the Surprise panel. Unlike the UpdateBadge overloads, this assumes Surprise was
    /// found during setup.
    /// </summary>
    public void ShowSurprise()
    {
        Enable();

        cachedTransforms["Currency"].gameObject.SetActive(false);
        cachedTransforms["DoubleCurrency"].gameObject.SetActive(false);
        cachedTransforms["Item"].gameObject.SetActive(false);
        cachedTransforms["XP"].gameObject.SetActive(false);
        cachedTransforms["Surprise"].gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows an item's front card. Example: _amount 3 gives the label "X3" and keeps the original
    /// holder transform. _amount 1 with _rewarded true hides the view button, then lowers the
    /// holder by 26 and sets its scale to 200.
    /// </summary>
    public virtual void UpdateBadge(Item _item, int _amount = 1, bool _rewarded = true)
    {
        Enable();
        item = _item;

        cachedTransforms["Currency"].gameObject.SetActive(false);
        cachedTransforms["DoubleCurrency"].gameObject.SetActive(false);
        cachedTransforms["Item"].gameObject.SetActive(true);
        cachedTransforms["XP"].gameObject.SetActive(false);

        // FindChild can leave a null value under the Surprise key, so the entry is checked before
        // use.
        if (cachedTransforms["Surprise"] != null) cachedTransforms["Surprise"].gameObject.SetActive(false);

        // If the previous display left the back side showing, this flips it back to the front.
        if (showInformation) ToggleInformation();

        cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
        titleLabel.text = item.LocalizedDisplayName;

        subtitleLocalizedObject.UpdateLabel(item.CurrentStage.InformationData.Theme.ToString().ToUpper());
        // Expects the theme event list to contain an entry whose Theme matches the item's theme,
        // because its ThemeColor is read directly.
        subtitleLabel.color = Manager<ThemeEventManager>.Instance.Events.Find(t => t.Theme == item.CurrentStage.InformationData.Theme).ThemeColor;

        descriptionLabel.text = item.LocalizedDescription;
        item.UpdateMesh(cachedMeshFilter);
        item.UpdateMaterials(cachedRenderer);

        // An amount of 0 or 1 shows no count at all.
        itemAmountLabel.text = _amount > 1 ? "X" + _amount : string.Empty;

        // The view button appears only when the item is not yet rewarded and links to a catalogue
        // or outfit category. Pressing it leads to View().
        cachedTransforms["ViewButton"].gameObject.SetActive(!_rewarded && (item.LinkedCatalogueCategory != null || item.LinkedOutfitCategory != null));

        // Resets any offset or scale left by an earlier call before deciding whether to apply them
        // again.
        original.RestoreLocal(cachedTransforms["ObjectHolder"]);

        // This condition is the exact negation of the view-button condition. The holder is lowered
        // and enlarged only when the view button is hidden and at most one unit is shown.
        if (_rewarded || (item.LinkedCatalogueCategory == null && item.LinkedOutfitCategory == null))
        {
            if (_amount <= 1)
            {
                cachedTransforms["ObjectHolder"].localPosition -= objectOffset;
                cachedTransforms["ObjectHolder"].localScale = objectScale;
            }
        }

        UpdateHeads(item);
    }

    /// <summary>
    /// The double panel is shown only when a reward is stored, a rewarded video is available, and
    /// doubling is enabled for this currency. Otherwise the plain Currency panel is shown. Both
    /// panels receive the same amount, and the toggles decide which one the player sees.
    /// </summary>
    public virtual void UpdateBadge(Currency.Types currencyType, int amount)
    {
        Enable();

        if (currentReward != null && Manager<AdvertisementManager>.Instance.HasRewardedVideo(false, false))
        {
            if ((currencyType == Currency.Types.Gems && Constants.DOUBLE_GEMS_REWARD_ENABLED) || (currencyType == Currency.Types.Pearls && Constants.DOUBLE_PEARLS_REWARD_ENABLED) || (currencyType == Currency.Types.SpeedUps && Constants.DOUBLE_SPEEDUPS_REWARD_ENABLED))
            {
                cachedTransforms["DoubleCurrency"].gameObject.SetActive(true);
                cachedTransforms["Currency"].gameObject.SetActive(false);
            }
            else
            {
                cachedTransforms["DoubleCurrency"].gameObject.SetActive(false);
                cachedTransforms["Currency"].gameObject.SetActive(true);
            }
        }
        else
        {
            cachedTransforms["DoubleCurrency"].gameObject.SetActive(false);
            cachedTransforms["Currency"].gameObject.SetActive(true);
        }

        cachedTransforms["Item"].gameObject.SetActive(false);
        cachedTransforms["XP"].gameObject.SetActive(false);

        if (cachedTransforms["Surprise"] != null) cachedTransforms["Surprise"].gameObject.SetActive(false);

        // Only the child matching currencyType stays on. Any other type hides all three.
        cachedTransforms["Gems"].gameObject.SetActive(currencyType == Currency.Types.Gems);
        cachedTransforms["Pearls"].gameObject.SetActive(currencyType == Currency.Types.Pearls);
        cachedTransforms["SpeedUps"].gameObject.SetActive(currencyType == Currency.Types.SpeedUps);

        cachedTransforms["DoubleGems"].gameObject.SetActive(currencyType == Currency.Types.Gems);
        cachedTransforms["DoublePearls"].gameObject.SetActive(currencyType == Currency.Types.Pearls);
        cachedTransforms["DoubleSpeedUps"].gameObject.SetActive(currencyType == Currency.Types.SpeedUps);

        gemAmountLabel.text = amount.ToString();
        pearlAmountLabel.text = amount.ToString();
        speedUpsAmountLabel.text = amount.ToString();

        gemDoubleAmountLabel.text = amount.ToString();
        pearlDoubleAmountLabel.text = amount.ToString();
        speedUpsDoubleAmountLabel.text = amount.ToString();
    }

    /// <summary>
    /// Shows the XP panel with the given number. Earlier item or currency content is hidden, not
    /// cleared.
    /// </summary>
    public virtual void UpdateBadge(int xp)
    {
        Enable();

        cachedTransforms["Currency"].gameObject.SetActive(false);
        cachedTransforms["DoubleCurrency"].gameObject.SetActive(false);
        cachedTransforms["Item"].gameObject.SetActive(false);
        cachedTransforms["XP"].gameObject.SetActive(true);

        if (cachedTransforms["Surprise"] != null) cachedTransforms["Surprise"].gameObject.SetActive(false);

        xpLabel.text = xp.ToString();
    }

    /// <summary>
    /// Swaps the front card (object, amount, view button) for the back card (description), or back
    /// again.
    /// </summary>
    public void ToggleInformation()
    {
        showInformation = !showInformation;

        cachedTransforms["Back"].gameObject.SetActive(showInformation);
        cachedTransforms["Front"].gameObject.SetActive(!showInformation);
    }

    /// <summary>
    /// Uses the item stored by the last UpdateBadge(Item) call, so that call must happen first.
    /// </summary>
    public void View()
    {
        item.FocusInCatalogue();
    }

    /// <summary>
    /// In the editor, ProcessDoubleReward runs at once without an ad. Otherwise it is passed to
    /// ShowAd as the callback for a rewarded video.
    /// </summary>
    public void HandleDoubleReward()
    {
        if (Application.isEditor) ProcessDoubleReward();
        else Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.RewardedVideo, true, ProcessDoubleReward);
    }

    /// <summary>
    /// Doubles only the multiplier for the stored currency, then redraws through
    /// ShowDoubleCurrencyBadge. Example: GemRewardProcessed 50 becomes a shown amount of 100, and
    /// RedeemedButton replaces DoubleButton because the multiplier is now 2.
    /// </summary>
    private void ProcessDoubleReward()
    {
        // Does nothing if HideDoubleCurrencyBadge cleared the stored reward before the callback
        // arrived.
        if (currentReward == null) return;

        switch (currentCurrencyType)
        {
            case Currency.Types.Gems:
                currentReward.GemRewardMultiplier = 2;
                break;
            case Currency.Types.Pearls:
                currentReward.PearlRewardMultiplier = 2;
                break;
            case Currency.Types.SpeedUps:
                currentReward.SpeedUpsRewardMultiplier = 2;
                break;
        }

        ShowDoubleCurrencyBadge(currentCurrencyType, currentReward);
    }

    /// <summary>
    /// Resets all three multipliers on the passed reward object to 1, so the reward itself is
    /// changed, not just the display. It also clears currentReward, so the UpdateBadge call below
    /// shows only the plain panel with the base amount.
    /// </summary>
    public void HideDoubleCurrencyBadge(Currency.Types currencyType, Reward reward)
    {
        currentCurrencyType = currencyType;
        currentReward = null;

        reward.GemRewardMultiplier = 1;
        reward.PearlRewardMultiplier = 1;
        reward.SpeedUpsRewardMultiplier = 1;

        switch (currencyType)
        {
            case Currency.Types.Gems:
                // Gems use GemRewardProcessed, while pearls and speed-ups use their plain reward
                // fields, the same as in ShowDoubleCurrencyBadge.
                UpdateBadge(Currency.Types.Gems, reward.GemRewardProcessed * reward.GemRewardMultiplier);
                break;
            case Currency.Types.Pearls:
                UpdateBadge(Currency.Types.Pearls, reward.PearlReward * reward.PearlRewardMultiplier);
                break;
            case Currency.Types.SpeedUps:
                UpdateBadge(Currency.Types.SpeedUps, reward.SpeedUpReward * reward.SpeedUpsRewardMultiplier);
                break;
        }
    }

    /// <summary>
    /// Stores the reward before calling UpdateBadge, because UpdateBadge checks currentReward to
    /// decide whether the double panel may appear.
    /// </summary>
    public void ShowDoubleCurrencyBadge(Currency.Types currencyType, Reward reward)
    {
        currentCurrencyType = currencyType;
        currentReward = reward;

        // Pearls and SpeedUps read their own multiplier, and every other type falls back to the
        // gem multiplier. Example: a SpeedUps reward with multiplier 1 keeps DoubleButton on;
        // after doubling, the multiplier is 2 and RedeemedButton shows instead.
        int multiplier = currencyType == Currency.Types.Pearls ? reward.PearlRewardMultiplier : (currencyType == Currency.Types.SpeedUps ? reward.SpeedUpsRewardMultiplier : reward.GemRewardMultiplier);

        cachedTransforms["DoubleButton"].gameObject.SetActive(multiplier <= 1);
        cachedTransforms["RedeemedButton"].gameObject.SetActive(multiplier > 1);

        switch (currencyType)
        {
            case Currency.Types.Gems:
                UpdateBadge(Currency.Types.Gems, reward.GemRewardProcessed * reward.GemRewardMultiplier);
                break;
            case Currency.Types.Pearls:
                UpdateBadge(Currency.Types.Pearls, reward.PearlReward * reward.PearlRewardMultiplier);
                break;
            case Currency.Types.SpeedUps:
                UpdateBadge(Currency.Types.SpeedUps, reward.SpeedUpReward * reward.SpeedUpsRewardMultiplier);
                break;
        }
    }
}

/// <summary>
/// Shows one subscription week's reward card. The card is larger and marked selected for the
/// current week, and smaller with a week banner for any other week.
/// </summary>
public class SubscriptionWeeklyRewardBadge : UIObject
{
    private SubscriptionWeeklyRewardIcon weeklyRewardIcon;
    private SubscriptionWeeklyReward weeklyReward;

    private Dictionary<string, SubscriptionWeeklyRewardBadgeHighlight> highlights = new Dictionary<string, SubscriptionWeeklyRewardBadgeHighlight>();

    /// <summary>
    /// Both are recomputed on every UpdateBadge from the subscription manager's current week index.
    /// </summary>
    private bool isThisWeek;
    private bool isNextWeek;

    /// <summary>
    /// The highlight keys Single, Left and Right must match the ids AddReward passes to
    /// UpdateReward. Unlike RewardBadge, this badge is enabled right after setup.
    /// </summary>
    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add("ThisWeek", CachedTransform.FindChild("Content/ThisWeek"));
        cachedTransforms.Add("WeekBanner", CachedTransform.FindChild("Content/WeekBanner"));

        cachedTransforms.Add("Selected", CachedTransform.FindChild("Content/Selected"));

        cachedTransforms.Add("SelectedItem", CachedTransform.FindChild("Content/Single/Item/Front/InformationButton/Selected"));

        cachedTransforms.Add("Single", CachedTransform.FindChild("Content/Single"));

        cachedTransforms.Add("Double", CachedTransform.FindChild("Content/Double"));
        cachedTransforms.Add("LeftHighlight", cachedTransforms["Double"].FindChild("Left"));
        cachedTransforms.Add("RightHighlight", cachedTransforms["Double"].FindChild("Right"));

        highlights.Add("Single", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["Single"]));
        highlights.Add("Left", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["LeftHighlight"]));
        highlights.Add("Right", new SubscriptionWeeklyRewardBadgeHighlight(cachedTransforms["RightHighlight"]));

        Enable();
    }

    /// <summary>
    /// Example: with CurrentWeeklyReward 4, _week 4 shows ThisWeek, hides the banner and uses full
    /// scale. _week 5 shows the banner with the NEXT_WEEK key at 0.75 scale. _week 7 uses the WEEK
    /// key at 0.75 scale.
    /// </summary>
    public void UpdateBadge(SubscriptionWeeklyReward _weeklyReward, int _week, SubscriptionWeeklyRewardIcon _weeklyRewardIcon)
    {
        Enable();

        weeklyReward = _weeklyReward;
        weeklyRewardIcon = _weeklyRewardIcon;

        isThisWeek = _week == Manager<SubscriptionManager>.Instance.WeeklyRewards.CurrentWeeklyReward;
        isNextWeek = _week == Manager<SubscriptionManager>.Instance.WeeklyRewards.CurrentWeeklyReward + 1;

        cachedTransforms["ThisWeek"].gameObject.SetActive(isThisWeek);
        cachedTransforms["WeekBanner"].gameObject.SetActive(!isThisWeek);
        // The week number from the reward's start date is passed as the label argument, next to
        // the chosen localisation key.
        cachedTransforms["WeekBanner"].FindChild("Week").GetComponent<LocalizedObject>().UpdateLabel(isNextWeek ? "NEXT_WEEK" : "WEEK", _weeklyReward.StartDate.Week);

        if (_weeklyReward != null)
        {
            cachedTransforms["Selected"].gameObject.SetActive(isThisWeek);
            AddReward(weeklyReward);

            if (isThisWeek) CachedTransform.localScale = Vector3.one;
            else CachedTransform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        }
    }

    /// <summary>
    /// Shows the Single or the Double layout and fills one or two highlights to match. The
    /// left-side data feeds the Single highlight.
    /// </summary>
    private void AddReward(SubscriptionWeeklyReward subscriptionWeeklyReward)
    {
        cachedTransforms["Single"].gameObject.SetActive(subscriptionWeeklyReward.HighlightType == SubscriptionWeeklyReward.HighlightTypes.Single);
        cachedTransforms["Double"].gameObject.SetActive(subscriptionWeeklyReward.HighlightType == SubscriptionWeeklyReward.HighlightTypes.Double);

        switch (subscriptionWeeklyReward.HighlightType)
        {
            case SubscriptionWeeklyReward.HighlightTypes.Single:
                UpdateReward("Single", subscriptionWeeklyReward.LeftHighlight, subscriptionWeeklyReward.LeftItemHighlight);
                break;
            case SubscriptionWeeklyReward.HighlightTypes.Double:
                UpdateReward("Left", subscriptionWeeklyReward.LeftHighlight, subscriptionWeeklyReward.LeftItemHighlight);
                UpdateReward("Right", subscriptionWeeklyReward.RightHighlight, subscriptionWeeklyReward.RightItemHighlight);
                break;
        }

        // Only the current week's card updates the shared reward icon, so other weeks' badges
        // leave it untouched.
        if (isThisWeek) weeklyRewardIcon.UpdateIcon(subscriptionWeeklyReward);
    }

    /// <summary>
    /// itemHighlight is used only for Item highlights, where it is the key into the item system's
    /// resource objects.
    /// </summary>
    private void UpdateReward(string id, SubscriptionWeeklyReward.HighlightableObjectTypes highlightObjectType, string itemHighlight)
    {
        switch (highlightObjectType)
        {
            case SubscriptionWeeklyReward.HighlightableObjectTypes.Gems:
                highlights[id].UpdateBadge(Currency.Types.Gems);
                break;
            case SubscriptionWeeklyReward.HighlightableObjectTypes.Pearls:
                // When the build profile has pearls turned off, a pearl highlight is shown as
                // gems.
                highlights[id].UpdateBadge(BuildProfile.Instance.PearlsActive ? Currency.Types.Pearls : Currency.Types.Gems);
                break;
            case SubscriptionWeeklyReward.HighlightableObjectTypes.SpeedUps:
                highlights[id].UpdateBadge(Currency.Types.SpeedUps);
                break;
            case SubscriptionWeeklyReward.HighlightableObjectTypes.XP:
                highlights[id].UpdateBadge();
                break;
            case SubscriptionWeeklyReward.HighlightableObjectTypes.Item:
                highlights[id].UpdateBadge(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[itemHighlight].Component);
                break;
        }
    }
}

/// <summary>
/// A plain helper, not a UIObject, that toggles the currency, XP or item view inside one highlight
/// slot. It keeps its own transform cache.
/// </summary>
public class SubscriptionWeeklyRewardBadgeHighlight
{
    private Dictionary<string, Transform> cachedTransforms = new Dictionary<string, Transform>();

    private Renderer cachedRenderer;
    private MeshFilter cachedMeshFilter;

    private Item item;

    /// <summary>
    /// Expects children Currency/{Gems,Pearls,SpeedUps}, XP, and Item/ObjectHolder/Object with
    /// HeadMale and HeadFemale under Object.
    /// </summary>
    public SubscriptionWeeklyRewardBadgeHighlight(Transform transform)
    {
        cachedTransforms.Add("Currency", transform.FindChild("Currency"));
        cachedTransforms.Add("Gems", cachedTransforms["Currency"].FindChild("Gems"));
        cachedTransforms.Add("Pearls", cachedTransforms["Currency"].FindChild("Pearls"));
        cachedTransforms.Add("SpeedUps", cachedTransforms["Currency"].FindChild("SpeedUps"));

        cachedTransforms.Add("XP", transform.FindChild("XP"));

        cachedTransforms.Add("Item", transform.FindChild("Item"));
        cachedTransforms.Add("ObjectHolder", cachedTransforms["Item"].FindChild("ObjectHolder"));
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
        cachedTransforms.Add("HeadMale", cachedTransforms["Object"].FindChild("HeadMale"));
        cachedTransforms.Add("HeadFemale", cachedTransforms["Object"].FindChild("HeadFemale"));

        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
    }

    /// <summary>
    /// Applies the item's inventory transform, mesh and materials to the slot's object, then sets
    /// the head models for headgear.
    /// </summary>
    public void UpdateBadge(Item _item)
    {
        item = _item;

        cachedTransforms["Currency"].gameObject.SetActive(false);
        cachedTransforms["Item"].gameObject.SetActive(true);
        cachedTransforms["XP"].gameObject.SetActive(false);

        cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
        item.UpdateMesh(cachedMeshFilter);
        item.UpdateMaterials(cachedRenderer);

        UpdateHeads();
    }

    /// <summary>
    /// Only the child matching currencyType stays on. No amount is shown in a highlight.
    /// </summary>
    public void UpdateBadge(Currency.Types currencyType)
    {
        cachedTransforms["Currency"].gameObject.SetActive(true);
        cachedTransforms["Item"].gameObject.SetActive(false);
        cachedTransforms["XP"].gameObject.SetActive(false);

        cachedTransforms["Gems"].gameObject.SetActive(currencyType == Currency.Types.Gems);
        cachedTransforms["Pearls"].gameObject.SetActive(currencyType == Currency.Types.Pearls);
        cachedTransforms["SpeedUps"].gameObject.SetActive(currencyType == Currency.Types.SpeedUps);
    }

    public void UpdateBadge()
    {
        cachedTransforms["Currency"].gameObject.SetActive(false);
        cachedTransforms["Item"].gameObject.SetActive(false);
        cachedTransforms["XP"].gameObject.SetActive(true);
    }

    /// <summary>
    /// The male head shows for headgear outfits of any gender except Female, and the female head
    /// only for Female. Non-headgear items hide both. This relies on the item stored by
    /// UpdateBadge(Item).
    /// </summary>
    public void UpdateHeads()
    {
        cachedTransforms["HeadMale"].gameObject.SetActive(item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit && item.CurrentStage.OutfitData.OutfitType == ItemOutfitData.OutfitTypes.Headgear && item.CurrentStage.OutfitData.Gender != PlayerData.Genders.Female);
        cachedTransforms["HeadFemale"].gameObject.SetActive(item.CurrentStage.InformationData.Category == ItemInformationData.Categories.Outfit && item.CurrentStage.OutfitData.OutfitType == ItemOutfitData.OutfitTypes.Headgear && item.CurrentStage.OutfitData.Gender == PlayerData.Genders.Female);
    }
}

public class ResourceIndicatorBar : UIObject
{
    /// <summary>
    /// Bar colours for the three bands set by halfFullPercentage and fullPercentage. The text
    /// colours apply only to the current amount in the label.
    /// </summary>
    [SerializeField] private Color emptyColor;
    [SerializeField] private Color halfFullColor;
    [SerializeField] private Color fullColor;
    [SerializeField] private Color emptyTextColor;
    [SerializeField] private Color halfFullTextColor;
    [SerializeField] private Color fullTextColor;
    /// <summary>
    /// Ratios from this value up to, but not including, fullPercentage use the half-full colours.
    /// Lower ratios use the empty colours.
    /// </summary>
    [SerializeField] private float halfFullPercentage = 0.5f;
    [SerializeField] private float fullPercentage = 0.75f;

    private UISlider ratioSlider;
    private UISprite sliderFill;
    private UILabel ratioLabel;

    /// <summary>
    /// The Pointer's authored local position, read once in InitializeBase. Its y value marks the
    /// pointer height for a full bar.
    /// </summary>
    private Vector3 pointerPosition = Vector3.zero;

    public override void InitializeBase()
    {
        base.InitializeBase();

        cachedTransforms.Add("Pointer", CachedTransform.FindChild("Bar/Pointer"));

        ratioSlider = CachedTransform.FindChild("Bar").GetComponent<UISlider>();
        sliderFill = CachedTransform.FindChild("Bar/Fill").GetComponent<UISprite>();
        ratioLabel = CachedTransform.FindChild("Bar/RatioBar/Ratio").GetComponent<UILabel>();

        pointerPosition = cachedTransforms["Pointer"].localPosition;
    }

    /// <summary>
    /// Example with the default thresholds: 10/40 gives 0.25 and the empty colours, 20/40 gives 0.5
    /// and the half-full colours, 30/40 gives 0.75 and the full colours. 50/40 is clamped to 1.
    /// There is no lower clamp, and the label still shows the unclamped amount.
    /// </summary>
    public void UpdateResources(int amount, int maxAmount)
    {
        float value = (float)amount / (float)maxAmount;
        if (value > 1f) value = 1f;

        Color textColor = (value >= halfFullPercentage ? (value >= fullPercentage ? fullTextColor : halfFullTextColor) : emptyTextColor);
        // NGUI colour markup: the "[rrggbb]...[-]" tags colour only the amount, and "/max" keeps
        // the label's own colour.
        ratioLabel.text = string.Format("[{0}]{1}[-]/{2}", NGUIText.EncodeColor(textColor), amount, maxAmount);

        ratioSlider.value = value;
        sliderFill.color = (value >= halfFullPercentage ? (value >= fullPercentage ? fullColor : halfFullColor) : emptyColor);

        // Only y is scaled. Example: an authored y of 100 at ratio 0.25 puts the pointer at 25,
        // with x and z unchanged.
        cachedTransforms["Pointer"].localPosition = new Vector3(pointerPosition.x, pointerPosition.y * value, pointerPosition.z);
    }
}

/// <summary>
/// The tutorial text panel, which slides between a raised and a lowered position and updates its
/// text. All of its coroutines run on the TutorialManager instance.
/// </summary>
public class TextBar : UIObject
{
    public enum MoveTextBar
    {
        None,
        Up,
        UpWithTextUpdate,
        Down,
        DownWithTextUpdate,
        UpAndDown
    }

    /// <summary>
    /// Number of interpolation intervals. Each move runs 11 iterations (t = 0, 0.1 … 1.0) with
    /// about one frame's wait between them.
    /// </summary>
    private float steps = 10f;

    private Vector3 upPosition = new Vector3(0f, 80f, -200f);
    private Vector3 downPos = new Vector3(0f, -62f, -200f);

    private UILabel textLabel;

    /// <summary>
    /// Movement coroutines waiting their turn. CheckQueue starts the head of the list whenever a
    /// move finishes.
    /// </summary>
    private List<IEnumerator> movementQueue = new List<IEnumerator>();

    /// <summary>
    /// Set by the UpAndDown case and cleared by MoveUp when it reaches the top. UpdateText polls it
    /// to know when to continue.
    /// </summary>
    private bool wait;
    /// <summary>
    /// True while MoveUp or MoveDown is running. AddToQueue uses it to decide whether to start a
    /// move at once or queue it.
    /// </summary>
    private bool moving;

    private string lastAddedText;

    /// <summary>
    /// Starts the move at once only when nothing is running or queued. Otherwise the queue holds at
    /// most three entries, and when full, the newest move replaces the third. Example: queue
    /// [A,B,C], adding D gives [A,B,D].
    /// </summary>
    public void AddToQueue(IEnumerator iEnumerator)
    {
        if (movementQueue.Count == 0 && !moving) Manager<TutorialManager>.Instance.StartCoroutine(iEnumerator);
        else if (movementQueue.Count > 2) movementQueue[2] = iEnumerator;
        else movementQueue.Add(iEnumerator);
    }

    public override void InitializeBase()
    {
        base.InitializeBase();

        textLabel = CachedTransform.FindChild("Text").GetComponent<UILabel>();
    }

    /// <summary>
    /// Showing the text bar also hides the in-game XP bar, after updating its offset.
    /// </summary>
    public override void Enable()
    {
        Manager<MenuManager>.Instance.InGameMenu.XPBar.UpdateOffset(true);
        Manager<MenuManager>.Instance.InGameMenu.XPBar.Disable();

        base.Enable();
    }

    /// <summary>
    /// Looks up the localized line for the current tutorial quest's giver, dialog and text box,
    /// then shows it according to moveTextBar. The coroutine ends early if there is no active quest
    /// tree.
    /// </summary>
    public IEnumerator UpdateText(TutorialStepPartTextBox textBox, MoveTextBar moveTextBar = MoveTextBar.None, float delay = 0)
    {
        QuestTree questTree = Manager<QuestManager>.Instance.GetActiveTree(Manager<TutorialManager>.Instance.CurrentTutorialQuest);
        if (questTree == null) yield break;

        string text = Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/TutorialManager/" + questTree.QuestGiver, questTree.ActiveQuest.DialogID, textBox.ID, null);
        if (!string.IsNullOrEmpty(text) && text != lastAddedText && moveTextBar != MoveTextBar.Up) lastAddedText = text;

        // NPC processing is skipped for null or empty text, which would otherwise reach the label
        // unchanged.
        if (!string.IsNullOrEmpty(text)) text = text.ProcessNPCs();

        switch (moveTextBar)
        {
            // Sets the text with no movement, even when the lookup returned nothing.
            case MoveTextBar.None:
                textLabel.text = text;

                break;
            // MoveUp writes the text only after the bar reaches the top, while MoveDown writes it
            // before descending.
            case MoveTextBar.Up:
            case MoveTextBar.UpWithTextUpdate:
                AddToQueue(MoveUp(text));
                break;
            case MoveTextBar.Down:
            case MoveTextBar.DownWithTextUpdate:
                AddToQueue(MoveDown(text));
                break;
            // Both moves here are started directly rather than queued. The coroutine waits until
            // MoveUp clears wait, then pauses for delay, swaps the text while the bar is raised,
            // and slides it down.
            case MoveTextBar.UpAndDown:
                wait = true;
                Manager<TutorialManager>.Instance.StartCoroutine(MoveUp());

                while (wait)
                {
                    // Waiting Time.deltaTime seconds amounts to about one frame per poll.
                    yield return new WaitForSeconds(Time.deltaTime);
                }

                yield return new WaitForSeconds(delay);
                textLabel.text = text;

                Manager<TutorialManager>.Instance.StartCoroutine(MoveDown());
                break;
        }

        yield break;
    }

    /// <summary>
    /// Interpolates from wherever the bar is now to upPosition. i is an int, but steps is a float,
    /// so i / steps is a fractional step rather than integer division.
    /// </summary>
    private IEnumerator MoveUp(string text = "")
    {
        moving = true;
        Vector3 startPos = CachedTransform.localPosition;
        int i = 0;

        // Equivalent to i <= steps, so this loop runs the same 11 iterations as MoveDown's.
        while (i < steps + 1)
        {
            CachedTransform.localPosition = Vector3.Lerp(startPos, upPosition, i / steps);
            yield return new WaitForSeconds(Time.deltaTime);
            i++;
        }

        if (!string.IsNullOrEmpty(text)) textLabel.text = text;

        // Releases the UpAndDown case in UpdateText, which is polling this flag.
        wait = false;

        moving = false;
        // Clears moving before CheckQueue, so a move that AddToQueue receives later can start
        // without waiting.
        CheckQueue();

        yield break;
    }

    /// <summary>
    /// Always starts from upPosition, not from the current position, so it assumes the bar is
    /// already raised. The sound plays before the descent begins.
    /// </summary>
    private IEnumerator MoveDown(string text = "")
    {
        moving = true;

        if (!string.IsNullOrEmpty(text)) textLabel.text = text;

        Manager<AudioManager>.Instance.Play("tutorial-message-in");

        int i = 0;

        while (i <= steps)
        {
            CachedTransform.localPosition = Vector3.Lerp(upPosition, downPos, i / steps);
            yield return new WaitForSeconds(Time.deltaTime);
            i++;
        }

        moving = false;
        CheckQueue();

        yield break;
    }

    /// <summary>
    /// Starts only one queued coroutine per finished move. That move's own CheckQueue call starts
    /// the next, so queued moves run in order.
    /// </summary>
    private void CheckQueue()
    {
        if (movementQueue.Count > 0)
        {
            Manager<TutorialManager>.Instance.StartCoroutine(movementQueue[0]);
            movementQueue.RemoveAt(0);
        }
    }
}
