/*
 * Keeps one Currency per Currency.Types value and saves them as a list indexed by each type's
 * integer value. Loading sends list entry i to type i. If the build profile has pearls turned off,
 * it then turns any positive pearl balance into gems. NewGame sets the three named balances to
 * their starting constants.
 */
using System;
using System.Collections.Generic;

public class PlayerCurrency : SavableArrayList {
    Dictionary<Currency.Types, Currency> currencies = new Dictionary<Currency.Types, Currency>();

    public PlayerCurrency() {
        // Every enum value gets an entry, so the lookups below work for any defined type.
        foreach (Currency.Types type in Enum.GetValues(typeof(Currency.Types)))
            currencies.Add(type, new Currency(type));
    }

    public Dictionary<Currency.Types, Currency> Currencies {
        get { return currencies; }
    }

    public Currency Gems {
        get { return currencies[Currency.Types.Gems]; }
    }

    public Currency Pearls {
        get { return currencies[Currency.Types.Pearls]; }
    }

    public Currency SpeedUps {
        get { return currencies[Currency.Types.SpeedUps]; }
    }

    public bool HandleTransaction(Currency.Types currencyType, int amount, bool saveData = false) {
        return currencies[currencyType].HandleTransaction(amount, saveData);
    }

    public bool CanHandleTransaction(Currency.Types currencyType, int amount) {
        return currencies[currencyType].CanHandleTransaction(amount);
    }

    public void Add(Currency.Types currencyType, int amount) {
        currencies[currencyType].Add(amount);
    }

    public void NewGame() {
        Gems.Set(Constants.START_GEMS);
        Pearls.Set(Constants.START_PEARLS);
        SpeedUps.Set(Constants.START_SPEEDUPS);
    }

    protected override void SetList() {
        // Entry i is cast to type i, so the saved order must follow the enum values. A saved list
        // longer than the number of types reaches a key the dictionary lacks.
        for (int i = 0; i < saveData.Count; i++)
            currencies[(Currency.Types)i].SetData(saveData.GetHashtable(i));

        // convert pearls to gems

        if (!BuildProfile.Instance.PearlsActive && currencies[Currency.Types.Pearls].Amount.IsPositive()) {
            UnityEngine.Debug.Log(currencies[Currency.Types.Pearls].Amount * 250);
            // Each pearl becomes 250 gems, so 3 pearls add 750 gems, and the pearl balance then
            // drops to 0. This runs on every load while pearls are inactive, but only when the
            // pearl balance is positive.
            currencies[Currency.Types.Gems].Add(currencies[Currency.Types.Pearls].Amount * 250);
            currencies[Currency.Types.Pearls].Amount = 0;
        }
    }

    public override System.Collections.ArrayList GetList() {
        foreach (KeyValuePair<Currency.Types, Currency> type in currencies)
            saveData.Set((int)type.Value.Type, type.Value.GetData());

        return base.GetList();
    }
}
