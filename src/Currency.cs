/*
 * Tracks one currency's balance, its cap, a running total spent and the balance before the last
 * change, and persists the balance and spent total in save data. Set, Add and Spend each refresh
 * the credits display, and Add and Spend also report to analytics and queue a per-type sound.
 * HandleTransaction spends only after CanHandleTransaction approves, which shows a not-enough
 * message when it refuses, and can save the game afterwards.
 */
using UnityEngine;
using System;
using System.Collections;

public class Currency : SavableHashtable
{
    public enum Types
    {
        Gems,
        Pearls,
        SpeedUps,
    }

    private Types type;
    private int amount;
    private int maxAmount;
    /// <summary>
    /// Running total of everything spent, saved under "Spend".
    /// </summary>
    private int spendAmount;
    /// <summary>
    /// Balance before the last Add or Spend; Set makes it equal to the new amount, so no change is
    /// recorded.
    /// </summary>
    private int previousAmount;

    /// <summary>
    /// The cap comes from Constants per type; an unlisted type leaves maxAmount at 0, which Set and
    /// Add treat as having no cap.
    /// </summary>
    public Currency(Types _type)
    {
        type = _type;
        switch (type)
        {
            case Types.Gems:
                maxAmount = Constants.MAX_GEMS;
                break;
            case Types.Pearls:
                maxAmount = Constants.MAX_PEARLS;
                break;
            case Types.SpeedUps:
                maxAmount = Constants.MAX_SPEEDUPS;
                break;
            default:
                break;
        }
    }

    public Types Type
    {
        get
        {
            return type;
        }
    }

    public int Amount
    {
        get
        {
            return amount;
        }
        set
        {
            amount = value;
        }
    }

    public int MaxAmount
    {
        get
        {
            return maxAmount;
        }
    }

    public int SpendAmount
    {
        get
        {
            return spendAmount;
        }
        set
        {
            spendAmount = value;
        }
    }

    public int PreviousAmount
    {
        get
        {
            return previousAmount;
        }
        set
        {
            previousAmount = value;
        }
    }

    public void Set(int value)
    {
        // The cap is applied through Max only when maxAmount is positive.
        amount = maxAmount.IsPositive() ? value.Max(maxAmount) : value;
        previousAmount = amount;
        Manager<MenuManager>.Instance.BaseObjects.UpdateCredits();
    }

    public void Add(int value)
    {
        previousAmount = amount;
        amount = maxAmount.IsPositive() ? (amount + value).Max(maxAmount) : amount + value;
        Manager<MenuManager>.Instance.BaseObjects.UpdateCredits();
        Manager<AnalyticsManager>.Instance.UpdateCurrency(type, value);
        // No sound plays when the balance is unchanged, e.g. when adding 0.
        if (previousAmount != amount)
        {
            switch (type)
            {
                case Types.Gems:
                    Manager<AudioManager>.Instance.PlayQueue("optellen-gems", false, false);
                    break;
                case Types.Pearls:
                    Manager<AudioManager>.Instance.PlayQueue("optellen-pearls", false, false);
                    break;
                default:
                    break;
            }
        }
    }

    public void Spend(int value)
    {
        previousAmount = amount;
        // No balance check happens here; HandleTransaction performs it through
        // CanHandleTransaction before calling Spend.
        amount -= value;
        spendAmount += value;
        Manager<MenuManager>.Instance.BaseObjects.UpdateCredits();
        Manager<AnalyticsManager>.Instance.SpendCurrency(type, value);
        switch (type)
        {
            case Types.Gems:
                Manager<AudioManager>.Instance.PlayQueue("aftrekken-gems", false, false);
                break;
            case Types.Pearls:
                Manager<AudioManager>.Instance.PlayQueue("aftrekken-pearls", false, false);
                break;
            default:
                break;
        }
    }

    public bool HandleTransaction(int amount, bool handleData = false)
    {
        if (CanHandleTransaction(amount))
        {
            Spend(amount);
            if (handleData)
            {
                HandleData.SaveGame();
            }
            return true;
        }
        return false;
    }

    public bool CanHandleTransaction(int amount)
    {
        // Enough balance means amount is at least the cost; otherwise a feedback message is shown
        // and false is returned.
        if (this.amount >= amount)
        {
            return true;
        }
        if (BuildProfile.Instance.PearlsActive)
        {
            // Builds the message name from the type, e.g. Pearls gives "NotEnoughPearls", with
            // NotEnoughGems given as the default to StringToEnum.
            FeedbackMessage.MessageTypes feedbackType = HandleData.StringToEnum<FeedbackMessage.MessageTypes>(FeedbackMessage.MessageTypes.NotEnoughGems, "NotEnough" + type);
            ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(feedbackType);
            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        }
        else
        {
            ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.NotEnoughGemsPremium);
            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        }
        return false;
    }

    protected override void SetData()
    {
        // Loading through Set reapplies the cap and syncs previousAmount; HandleData.StringToInt
        // is given 0 as the default.
        Set(HandleData.StringToInt(0, saveData.Get("Amount")));
        spendAmount = HandleData.StringToInt(0, saveData.Get("Spend"));
    }

    public override System.Collections.Hashtable GetData()
    {
        // Written before base.GetData so the returned table carries the current values.
        saveData.Set("Amount", amount);
        saveData.Set("Spend", spendAmount);
        return base.GetData();
    }
}
