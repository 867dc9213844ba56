using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The bank: the player deposits gems in one of the offers, waits the offer's time (a Banking
/// TimeEvent) and withdraws the deposit with its rent. One deposit at a time; the chosen offer is
/// saved, the time event is saved by the EventManager.
/// </summary>
public class BankSystem : SavableHashtableSystem
{
    #region Fields

    private List<BankData> bankingOptions = new List<BankData>()
    {
        new BankData(50, 60 * 60, 1.1f),
        new BankData(150, 8 * 60 * 60, 1.2f),
        new BankData(500, 24 * 60 * 60, 1.3f)
    };

    private BankData selectedOption;
    private TimeEvent timeEvent;

    #endregion

    #region Properties

    /// <summary>
    /// The offers the BankPopup shows, one per "BankOption" child.
    /// </summary>
    public List<BankData> BankingOptions { get { return bankingOptions; } }

    /// <summary>
    /// The offer of the current deposit; null when nothing is deposited.
    /// </summary>
    public BankData SelectedOption { get { return selectedOption; } }

    /// <summary>
    /// The running Banking event; TimeEventBanking sets and clears it.
    /// </summary>
    public TimeEvent TimeEvent { get { return timeEvent; } set { timeEvent = value; } }

    /// <summary>
    /// True when nothing is deposited, so an offer can be taken.
    /// </summary>
    public bool CanStore { get { return selectedOption == null; } }

    /// <summary>
    /// True when a deposit's time is up.
    /// </summary>
    public bool CanWithdraw { get { return selectedOption != null && (timeEvent == null || timeEvent.Complete); } }

    /// <summary>
    /// The time left on the deposit as a clock, e.g. "1:05:09"; "00:00" once it can be withdrawn.
    /// </summary>
    public string TimeRemaining { get { return (timeEvent != null ? timeEvent.TimeLeft : 0).ToTime(true); } }

    #endregion

    #region Methods

    /// <summary>
    /// Deposits the offer's gems, which the caller has already taken from the player, and starts
    /// the offer's time. Refused while another deposit runs.
    /// </summary>
    public void StoreGems(BankData option)
    {
        if (!CanStore || option == null)
            return;

        selectedOption = option;
        Manager<EventManager>.Instance.AddEvent(TimeData.DateAndTime, option.Duration, TimeEvent.TimeEventTypes.Banking, "Bank" + bankingOptions.IndexOf(option));
    }

    /// <summary>
    /// Pays out the deposit with its rent once its time is up, and ends the deposit.
    /// </summary>
    public void RetrieveGems()
    {
        if (!CanWithdraw)
            return;

        BankData option = selectedOption;

        Manager<DataManager>.Instance.PlayerData.Currency.Add(Currency.Types.Gems, option.Profit);
        Manager<AchievementsManager>.Instance.HandleBankProfit(option.ProfitFormatted);

        // RemoveEvent clears the event, which unregisters it here.
        if (timeEvent != null)
            Manager<EventManager>.Instance.RemoveEvent(timeEvent);

        selectedOption = null;
        timeEvent = null;

        HandleData.SaveGame();
    }

    protected override void SetData()
    {
        int index = HandleData.StringToInt(-1, saveData.Get("SelectedOption"));
        selectedOption = (index >= 0 && index < bankingOptions.Count) ? bankingOptions[index] : null;
    }

    public override void GetData(Hashtable data)
    {
        saveData.SetIf("SelectedOption", bankingOptions.IndexOf(selectedOption), selectedOption != null);

        base.GetData(data);
    }

    #endregion
}
