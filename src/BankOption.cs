/*
 * Shows one bank deposit offer taken from a BankData and lets the player deposit gems into it.
 * Initialize must run before StoreGems, because it stores the offer that StoreGems charges for and
 * hands to the bank system.
 */
using UnityEngine;

public class BankOption : UIObject
{
    #region Variables (private)

    private BankData option;

    #endregion


    #region Properties

    public BankData Option { get { return option; } }

    #endregion


    #region UIElement Functions

    public void Initialize(BankData _option)
    {
        base.InitializeBase();

        option = _option;

        CachedTransform.FindChild("ProfitInfo/ProfitContent/ProfitLabel").GetComponent<UILabel>().text = option.Profit.ToString();
        CachedTransform.FindChild("DealInfo/TimeInfo/Label").GetComponent<UILabel>().text = string.Format("{0} {1}", option.MostSignificantTime, option.MostSignificantTimescale);
        CachedTransform.FindChild("DealInfo/TimeInfo").GetComponent<CenterContent>().Center();
        // Rent is treated as a multiplier: a Rent of 1.25 gives 125 - 100 = 25 and shows "+25%".
        // Rounding to the nearest integer drops any fraction of a percent.
        CachedTransform.FindChild("DealInfo/PercentageLabel").GetComponent<UILabel>().text = "+" + Mathf.RoundToInt(option.Rent * 100 - 100) + "%";
        CachedTransform.FindChild("DealInfo/DepositButton/Price").GetComponent<UILabel>().text = option.AmountOfGems.ToString();
    }

    public void StoreGems()
    {
        // The deposit, popup, save and notification happen only when the transaction for the
        // offer's gem amount reports success. On failure nothing else changes.
        if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(Currency.Types.Gems, option.AmountOfGems, false))
        {
            Manager<GameManager>.Instance.BankSystem.StoreGems(option);
            Manager<MenuManager>.Instance.Set<Popup>("BankPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);

            // Saved after the bank system has recorded the deposit, so the saved game includes it.
            HandleData.SaveGame();

            Manager<NotificationManager>.Instance.AddScheduleNotification(ScheduledNotification.NotificationType.BankingComplete, option.Duration, true);
        }
    }

    public void UpdateOption()
    {
        CachedTransform.FindChild("ProfitInfo/ProfitContent").GetComponent<CenterContent>().Center();
    }


    #endregion
}
