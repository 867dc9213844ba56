/*
 * Displays one daily reward inside a fixed hierarchy of child groups: an item drawn as a 3D mesh,
 * a currency icon (Gems, Pearls or SpeedUps), an XP icon, or a theme pack. InitializeBase caches
 * the child transforms by name and must run before any UpdateIcon overload.
 * UpdateIcon(DailyRewardData) is the entry point. It sets the banner label, then routes a Reward
 * through AddReward, which picks one reward kind in a fixed order, or routes a theme to the
 * overload that instantiates a pack prefab. The other UpdateIcon overloads only switch groups and
 * their contents on and off.
 */
using UnityEngine;

using System;

/// <summary>
/// Description:
/// Handles the events of a icon that displays a reward.
/// </summary>
public class DailyRewardIcon : UIObject
{
    #region Variables Declaration

    Renderer cachedRenderer;
    MeshFilter cachedMeshFilter;

    Item item;

    UILabel rewardLabel;

    #endregion

    #region Functions

    public override void InitializeBase()
    {
        base.InitializeBase();
        
        cachedTransforms.Add("Currency", CachedTransform.FindChild("Content/Currency"));
        cachedTransforms.Add("Item", CachedTransform.FindChild("Content/Item"));
        cachedTransforms.Add("XP", CachedTransform.FindChild("Content/XP"));

        // Nested lookups depend on their parents already being cached: "ObjectHolder" needs
        // "Item", "Object" needs "ObjectHolder", and the currency icons need "Currency".
        cachedTransforms.Add("ObjectHolder", cachedTransforms["Item"].FindChild("ObjectHolder"));
        cachedTransforms.Add("Object", cachedTransforms["ObjectHolder"].FindChild("Object"));
        
        cachedTransforms.Add("Gems", cachedTransforms["Currency"].FindChild("Gems"));
        cachedTransforms.Add("Pearls", cachedTransforms["Currency"].FindChild("Pearls"));
        cachedTransforms.Add("SpeedUps", cachedTransforms["Currency"].FindChild("SpeedUps"));

        cachedTransforms.Add("Themepack", CachedTransform.FindChild("Content/Themepack"));

        // The renderer and mesh filter of the "Object" child receive the item's mesh and materials
        // in the item overload.
        cachedRenderer = cachedTransforms["Object"].GetComponent<Renderer>();
        cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();

        rewardLabel = CachedTransform.FindChild("BannerPanel/Today/Reward").GetComponent<UILabel>();

        InitializeHeads(false);
    }

    /// <summary>
    /// Shows only the item group. It positions the object from the item's current-stage inventory
    /// transform data, then copies the item's mesh and materials onto it.
    /// </summary>
    public void UpdateIcon(Item _item, int _amount = 1)
    {
        item = _item;

        cachedTransforms["Currency"].gameObject.SetActive(false);
        cachedTransforms["Item"].gameObject.SetActive(true);
        cachedTransforms["XP"].gameObject.SetActive(false);
        
        cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData);
        
        item.UpdateMesh(cachedMeshFilter);
        item.UpdateMaterials(cachedRenderer, false);

        UpdateHeads(item);
    }

    public void UpdateIcon(Currency.Types currencyType, int amount)
    {
        cachedTransforms["Currency"].gameObject.SetActive(true);
        cachedTransforms["Item"].gameObject.SetActive(false);
        cachedTransforms["XP"].gameObject.SetActive(false);
        
        // At most one currency icon is visible; a type other than these three leaves all three
        // hidden.
        cachedTransforms["Gems"].gameObject.SetActive(currencyType == Currency.Types.Gems);
        cachedTransforms["Pearls"].gameObject.SetActive(currencyType == Currency.Types.Pearls);
        cachedTransforms["SpeedUps"].gameObject.SetActive(currencyType == Currency.Types.SpeedUps);
    }

    public void UpdateIcon(int xp)
    {
        cachedTransforms["Currency"].gameObject.SetActive(false);
        cachedTransforms["Item"].gameObject.SetActive(false);
        cachedTransforms["XP"].gameObject.SetActive(true);
    }

    public void UpdateIcon(DailyRewardData dailyRewardData)
    {
        // The label key is "REWARD" for Reward data and "UNLOCKED" for every other type.
        rewardLabel.gameObject.GetComponent<LocalizedObject>().UpdateLabel(dailyRewardData.Type == DailyRewardData.RewardTypes.Reward ? "REWARD" : "UNLOCKED");

        // Types other than Reward and UnlockTheme change only the label.
        switch (dailyRewardData.Type)
        {
            case DailyRewardData.RewardTypes.Reward:
                AddReward(dailyRewardData.Reward);
                break;

            case DailyRewardData.RewardTypes.UnlockTheme:
                AddReward(dailyRewardData.Theme);
                break;
        }
    }

    private void AddReward(Reward reward)
    {
        // A reward without HasReward leaves every group as it was.
        if (reward.HasReward)
        {
            // Only the first kind found is shown, in the order XP, gems, pearls, speed-ups, then
            // item. A reward with 50 XP and 10 gems therefore shows the XP icon.
            if (reward.XPReward > 0)
            {
                UpdateIcon(reward.XPReward);
            }
            else if (reward.GemRewardExists)
            {
                UpdateIcon(Currency.Types.Gems, reward.GemRewardProcessed * reward.GemRewardMultiplier);
            }
            else if (reward.PearlRewardExists)
            {
                UpdateIcon(Currency.Types.Pearls, reward.PearlReward * reward.PearlRewardMultiplier);
            }
            else if (reward.SpeedUpRewardExists)
            {
                UpdateIcon(Currency.Types.SpeedUps, reward.SpeedUpReward * reward.SpeedUpsRewardMultiplier);
            }
            else
            {
                // The fallback assumes RewardedItems has at least one entry. The first entry's ID
                // is looked up in the item resources and its component is displayed.
                UpdateIcon(Manager<GameManager>.Instance.ItemSystem.Resources.Objects[reward.RewardedItems.First().ID].Component, reward.RewardedItems.First().Stacks);
            }
        }
    }

    private void AddReward(ItemInformationData.Themes theme)
    {
        cachedTransforms["Currency"].gameObject.SetActive(false);
        cachedTransforms["Item"].gameObject.SetActive(false);
        cachedTransforms["XP"].gameObject.SetActive(false);
        cachedTransforms["Themepack"].gameObject.SetActive(true);

        // Each call instantiates a fresh pack from the prefab of the theme's event.
        Transform newPack = Instantiate(Manager<ThemeEventManager>.Instance.GetEvent(theme).ThemePackPrefab).transform;

        newPack.parent = cachedTransforms["Themepack"];
        // Reparenting first and then resetting the local transform puts the pack at the origin of
        // the Themepack holder.
        newPack.ResetLocal();

        SetLayer(newPack.gameObject);
    }

    #endregion
}
