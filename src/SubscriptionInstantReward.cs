using System;
using UnityEngine;

[Serializable]
public class SubscriptionInstantReward
{
    /// <summary>
    /// Gets or sets the discount percentage.
    /// </summary>
    /// <value>The discount percentage.</value>
    public float DiscountPercentage
    {
        get
        {
            return discountPercentage;
        }
        set
        {
            discountPercentage = value;
        }
    }
    /// <summary>
    /// Gets the first reward.
    /// </summary>
    /// <value>The first reward.</value>
    public Reward FirstReward
    {
        get
        {
            return firstReward;
        }
    }
    /// <summary>
    /// Gets the resubscribe reward.
    /// </summary>
    /// <value>The resubscribe reward.</value>
    public Reward ResubscribeReward
    {
        get
        {
            return resubscribeReward;
        }
    }
    /// <summary>
    /// Gets the current reward.
    /// </summary>
    /// <value>The current reward.</value>
    public Reward CurrentReward
    {
        get
        {
            // The first-time reward applies while the manager reports a first subscription,
            // otherwise the resubscribe reward.
            return Manager<SubscriptionManager>.Instance.FirstSubscription == true ? firstReward : resubscribeReward;
        }
    }
    /// <summary>
    /// Gets the formatted discount percentage.
    /// </summary>
    /// <value>The discount percentage formatted.</value>
    public string DiscountPercentageFormatted
    {
        get
        {
            // The stored value is a fraction, so 0.3 shows as "30%". Float rounding can add stray
            // digits.
            return (discountPercentage * 100) + "%";
        }
    }
    [SerializeField]
    private float discountPercentage = 0.3f;
    [SerializeField]
    private Reward firstReward = new Reward();
    [SerializeField]
    private Reward resubscribeReward = new Reward();
}
