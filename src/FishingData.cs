/*
 * Picks a caught item by weighted lottery over item IDs, optionally reweighting the entries with a
 * multiplier table. Fish food can either pick straight from its own fish list or switch to the
 * reweighted lottery. All tables are static and are never changed here.
 */
using UnityEngine;

using Random = UnityEngine.Random;

using System.Collections.Generic;

public class FishingData
{
    public enum Multiplier
    {
        NONE,
        FISHFOOD
    }

    /// <summary>
    /// Base weights sum to 100, so each weight-3 entry has a 3% chance and the four entries at the
    /// top of the table share 12%.
    /// </summary>
    private static Dictionary<string, float> itemCatchLottery = new Dictionary<string, float>()
    {
        { "BANANA_PEEL", 3 },
        { "OLD_SHOE", 3 },
        { "OLD_TIRE", 3 },
        { "TUNA_CAN", 3 },

        { "STRIPE_SNAPPER", 3 },
        { "RAINBOW_TROUT", 3 },
        { "PURPLE_QUEEN", 1 },

        { "BANNER_FISH", 3 },
        { "BICOLOR_ANGEL_FISH", 3 },
        { "BLACK_WHITE_WRASSE", 3 },
        { "BLUE_FLYING_SQUID", 1 },
        { "BLUE_STRIPED_BOX_FISH", 3 },
        { "BULLETHEAD_PARROTFISH", 1 },
        { "RED_JUVENILE_YELLOWTAIL_WRASSE", 3 },

        { "RED_WALKING_CRAB", 3 },
        { "RED_SLATE_PENCIL_SEA_URCHIN", 3 },
        { "SPOTTED_EAGLE_RAY", 1 },
        { "YELLOW_TRUMPET_FISH", 3 },
        { "ZEBRA_MORAY_EEL", 3 },

        { "BICOLOR_GOATFISH", 3 },
        { "BLUE_MOONFISH", 3 },
        { "BLUE_NEEDLE_FISH", 3 },
        { "GREY_MOONFISH", 3 },
        { "HARLEQUIN_SWEETLIPS", 3 },
        { "PICASSO_TRIGGERFISH", 3 },
        { "PINKTAIL_TRIGGERFISH", 3 },
        { "REDFIN_TUNA", 3 },
        { "RED_FLYING_SQUID", 3 },
        { "RED_LION_FISH", 3 },
        { "SADDLEBACK_GROUPER", 3 },
        { "SOCKEYE_SALMON", 3 },
        { "TWOBARRED_GOATFISH", 3 },
        { "YELLOW_BOXFISH", 3 },
        { "YELLOWFIN_TUNA", 3 },
        { "YELLOW_PUFFERFISH", 3 },
        { "ZEBRA_PENCIL_SEA_URCHIN", 3 }
    };

    /// <summary>
    /// Indexed by the Multiplier value minus one, so FISHFOOD uses entry 0. Every lottery key must
    /// appear here, since the dictionary indexer throws on a missing key. The zeros drop the first
    /// four entries, while the uniform threes keep the relative odds of the rest unchanged.
    /// </summary>
    private static Dictionary<string, float>[] multipliers = new Dictionary<string, float>[]
    {
        new Dictionary<string, float>()
        {
            { "BANANA_PEEL", 0 },
            { "OLD_SHOE", 0 },
            { "OLD_TIRE", 0 },
            { "TUNA_CAN", 0 },
            { "STRIPE_SNAPPER", 3 },
            { "RAINBOW_TROUT", 3 },
            { "PURPLE_QUEEN", 3 },
            { "BANNER_FISH", 3 },
            { "BICOLOR_ANGEL_FISH", 3 },
            { "BLACK_WHITE_WRASSE", 3 },
            { "BLUE_FLYING_SQUID", 3 },
            { "BLUE_STRIPED_BOX_FISH", 3 },
            { "BULLETHEAD_PARROTFISH", 3 },
            { "RED_JUVENILE_YELLOWTAIL_WRASSE", 3 },
            { "RED_WALKING_CRAB", 3 },
            { "RED_SLATE_PENCIL_SEA_URCHIN", 3 },
            { "SPOTTED_EAGLE_RAY", 3 },
            { "YELLOW_TRUMPET_FISH", 3 },
            { "ZEBRA_MORAY_EEL", 3 },
            { "BICOLOR_GOATFISH", 3 },
            { "BLUE_MOONFISH", 3 },
            { "BLUE_NEEDLE_FISH", 3 },
            { "GREY_MOONFISH", 3 },
            { "HARLEQUIN_SWEETLIPS", 3 },
            { "PICASSO_TRIGGERFISH", 3 },
            { "PINKTAIL_TRIGGERFISH", 3 },
            { "REDFIN_TUNA", 3 },
            { "RED_FLYING_SQUID", 3 },
            { "RED_LION_FISH", 3 },
            { "SADDLEBACK_GROUPER", 3 },
            { "SOCKEYE_SALMON", 3 },
            { "TWOBARRED_GOATFISH", 3 },
            { "YELLOW_BOXFISH", 3 },
            { "YELLOWFIN_TUNA", 3 },
            { "YELLOW_PUFFERFISH", 3 },
            { "ZEBRA_PENCIL_SEA_URCHIN", 3 }
        }
    };

    public static string GetRandomItem(Multiplier multiplierName = Multiplier.NONE)
    {
        float sum = 0;
        float randomValue = 0;
        float multiplierFactor = 0;

        foreach (KeyValuePair<string, float> item in itemCatchLottery)
        {
            // The first pass totals the scaled weights: 100 with NONE, and 88 × 3 = 264 with
            // FISHFOOD.
            multiplierFactor = multiplierName == Multiplier.NONE ? 1 : multipliers[(int)multiplierName - 1][item.Key];
            sum += item.Value * multiplierFactor;
        }

        randomValue = Random.Range(0, sum);
        sum = 0;
        multiplierFactor = 0;

        // The second pass walks the same dictionary in the same order, giving each entry the
        // half-open slice [sum, sum + weight), so a zero weight is never chosen. With NONE, a draw
        // of 13.5 passes the first four entries (0 to 12) and lands in STRIPE_SNAPPER's slice from
        // 12 to 15.
        foreach (KeyValuePair<string, float> item in itemCatchLottery)
        {
            multiplierFactor = multiplierName == Multiplier.NONE ? 1 : multipliers[(int)multiplierName - 1][item.Key];

            if (randomValue >= sum && randomValue < sum + (item.Value * multiplierFactor))
            {
                return item.Key;
            }

            sum += item.Value * multiplierFactor;
        }

        // Callers receive the literal "ERROR" as an item ID in this case.
        Debug.LogError("Unable to get random item. Dictionary may be empty.");
        return "ERROR";
    }

    public static string GetRandomFish(ItemFishFoodData fishfood)
    {
        // Fish food that affects no fish behaves like having no bait at all.
        if (fishfood.AffectedFishCount <= 0)
        {
            return GetRandomItem(Multiplier.NONE);
        }

        // A roll below ChanceFactor picks uniformly from the food's own fish list, so ChanceFactor
        // 0.25 gives that path a 25% chance. Otherwise the FISHFOOD lottery runs.
        if (Random.Range(0.0f, 1.0f) < fishfood.ChanceFactor)
        {
            int randomValue = Random.Range(0, fishfood.AffectedFishes.Count);

            return fishfood.AffectedFishes[randomValue];
        }

        return GetRandomItem(Multiplier.FISHFOOD);
    }
}
