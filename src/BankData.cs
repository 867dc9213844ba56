/*
 * Describes one gem deposit offer from an amount of gems, a duration in seconds and a rent
 * multiplier, and exposes read-only values derived from them for display.
 */
using UnityEngine;

public class BankData
{
    // Private Variables
    private string id;
    private int amountOfGems;
    private int duration;
    private float rent;

    // Public Properties
    public string ID { get { return id; } }
    public int AmountOfGems { get { return amountOfGems; } }
    public int Duration { get { return duration; } }
    public float Rent { get { return rent; } }
    /// <summary>
    /// Rounds the rented total, so 100 gems at rent 1.25 gives 125, and ProfitFormatted subtracts
    /// the deposit to leave only the gain of 25.
    /// </summary>
    public int Profit { get { return Mathf.RoundToInt(amountOfGems * rent); } }
    public int ProfitFormatted { get { return Profit - amountOfGems; } }

    public int MostSignificantTime
    {
        get
        {
            // Integer division truncates, so 5400 seconds gives 1 and 90 gives 1, while 45 gives
            // 45; MostSignificantTimescale uses the same thresholds so its unit label matches.
            if ((duration / 3600) > 0) { return (duration / 3600); }
            if ((duration / 60) > 0) { return (duration / 60); }
            return duration;
        }
    }

    public string MostSignificantTimescale
    {
        get
        {
            if ((duration / 3600) > 0) { return "hrs"; }
            if ((duration / 60) > 0) { return "mins"; }
            return "secs";
        }
    }

    // Constructor
    public BankData(int _amountOfGems, int _duration, float _rent)
    {
        // Set Bank Data Values
        this.amountOfGems = _amountOfGems;
        this.duration     = _duration;
        this.rent         = _rent;

        // Set ID
        this.id           = this.GetType().Name;
    }
}
