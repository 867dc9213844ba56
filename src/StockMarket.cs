/*
 * Simulates one stock price that drifts toward a randomly drawn goal over a randomly drawn number
 * of minutes, and keeps a fixed-length history of integer prices for a graph. Initialize clamps
 * the serialized limits, seeds the price and history, and registers the market with StockManager.
 * UpdateMarket then loops MarketStep, which moves the float realValue and periodically records it
 * as currentValue. Only the price and history pass through the save hashtable.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class StockMarket : SavableHashtable
{
    public int ID
    {
        get
        {
            return id;
        }
    }
    public string Name
    {
        get
        {
            return name;
        }
    }
    public int CurrentValue
    {
        get
        {
            return currentValue;
        }
    }
    public float RealValue
    {
        get
        {
            return realValue;
        }
    }
    public int GoalValue
    {
        get
        {
            return goalValue;
        }
    }
    public float GoalTime
    {
        get
        {
            return goalTime;
        }
    }
    public int[] LastValues
    {
        get
        {
            return lastValues;
        }
    }
    public int MinValue
    {
        get
        {
            return minValue;
        }
    }
    public int MaxValue
    {
        get
        {
            return maxValue;
        }
    }
    public float UpdateInterval
    {
        get
        {
            return updateInterval;
        }
    }
    public int MinGoalTime
    {
        get
        {
            return minGoalTime;
        }
    }
    public int MaxGoalTime
    {
        get
        {
            return maxGoalTime;
        }
    }
    public int HistoryLength
    {
        get
        {
            return historyLength;
        }
    }
    public StockGraph StockGraph
    {
        get
        {
            return stockGraph;
        }
    }
    [SerializeField]
    private int id;
    [SerializeField]
    private string name;
    private int currentValue;
    private float realValue;
    private int goalValue;
    private float goalTime;
    private int[] lastValues;
    [SerializeField]
    private int minValue;
    [SerializeField]
    private int maxValue;
    [SerializeField]
    private float updateInterval;
    [SerializeField]
    private int minGoalTime;
    [SerializeField]
    private int maxGoalTime;
    [SerializeField]
    private int historyLength;
    [SerializeField]
    private Stock stockInfo;
    private StockGraph stockGraph;
    private float updateTime;
    /// <summary>
    /// The clamps run in dependency order, so maxValue always exceeds the clamped minValue and
    /// maxGoalTime is at least minGoalTime. A zero price becomes the floored midpoint, e.g. min 10
    /// and max 21 give 15. The history array must be allocated before ResetHistory fills every slot
    /// with that price.
    /// </summary>
    public IEnumerator Initialize()
    {
        minValue = Mathf.Max(minValue, 0);
        maxValue = Mathf.Max(maxValue, minValue + 1);
        minGoalTime = Mathf.Max(minGoalTime, 1);
        maxGoalTime = Mathf.Max(maxGoalTime, minGoalTime);
        updateInterval = Mathf.Max(updateInterval, 1);
        historyLength = Mathf.Max(historyLength, 2);
        currentValue = currentValue == 0 ? Mathf.FloorToInt((minValue + maxValue) / 2f) : currentValue;
        realValue = currentValue;
        lastValues = new int[historyLength];
        ResetHistory();
        Manager<StockManager>.Instance.AddStockToList(this, stockInfo);
        yield break;
    }
    /// <summary>
    /// Runs forever, waiting updateInterval plus one second of game time between steps.
    /// </summary>
    public IEnumerator UpdateMarket()
    {
        while (true)
        {
            MarketStep();
            yield return new WaitForSeconds(1f + updateInterval);
        }
    }
    public void MarketStep()
    {
        // updateTime alternates between updateInterval and zero, so a price is recorded on the
        // first step and then on every second step, while realValue moves on every step.
        if (updateTime > 0)
        {
            updateTime -= updateInterval;
        }
        else
        {
            updateTime = updateInterval;
            currentValue = Mathf.FloorToInt(realValue);
            AddHistoryValue(currentValue);
        }
        if (goalTime > 0)
        {
            // Goal time is in seconds and each tick takes one interval off it. The climb is
            // computed before the decrement, so the last step divides by what was left.
            realValue += GetClimbNumber();
            goalTime -= updateInterval;
        }
        else
        {
            int tempGoalValue = goalValue;
            // Redraws until the goal differs from the old one. With an int Random.Range the max is
            // excluded, so min and max must differ by at least 1, which Initialize guarantees.
            // When only one value can be drawn, the goal is kept after a single draw.
            while (goalValue == tempGoalValue && (goalTime <= 0 || maxValue - minValue > 1))
            {
                SetNewGoal(Random.Range(minValue, maxValue), Random.Range(minGoalTime, maxGoalTime));
            }
        }
        if (stockGraph != null)
        {
            stockGraph.UpdateGraph();
        }
    }
    /// <summary>
    /// Durations are drawn in minutes and stored in seconds, so a draw of 2 gives a goalTime of
    /// 120.
    /// </summary>
    private void SetNewGoal(int value, float minutes)
    {
        goalTime = minutes * 60;
        goalValue = value;
    }
    /// <summary>
    /// Shifts each value one slot toward index 0 and writes the new one into the last slot, e.g.
    /// [5, 6, 7] plus 8 becomes [6, 7, 8].
    /// </summary>
    private void AddHistoryValue(int value)
    {
        for (int i = 0; i < lastValues.Length; i++)
        {
            if (i == lastValues.Length - 1)
            {
                lastValues[lastValues.Length - 1] = value;
            }
            else
            {
                lastValues[i] = lastValues[i + 1];
            }
        }
    }
    private void ResetHistory()
    {
        for (int i = 0; i < lastValues.Length; i++)
        {
            lastValues[i] = currentValue;
        }
    }
    /// <summary>
    /// Returns the share of the remaining gap that one interval covers. With goal 100, real 80,
    /// interval 2 and goalTime 10 the step is 20 × 0.2 = 4, and the next is 16 × (2/8) = 4 again,
    /// so the approach is linear.
    /// </summary>
    private float GetClimbNumber()
    {
        float diff = goalValue - realValue;
        if (diff == 0)
        {
            return 0;
        }
        float output = 0;
        output = diff * (updateInterval / goalTime);
        return output;
    }
    /// <summary>
    /// Each segment draws a goal and a length t of at least one, then pushes t prices, each closing
    /// one t-th of the remaining gap and rounded up. i counts pushed prices, so the last segment
    /// may push past the end and shift older ones out. Its goal stays active for MarketStep.
    /// </summary>
    public void RandomizeValues(int startPos)
    {
        int i = Mathf.Max(0, startPos);
        while (i < lastValues.Length - 1)
        {
            SetNewGoal(Random.Range(minValue, maxValue), Random.Range(minGoalTime, maxGoalTime));
            int t = Random.Range(minGoalTime, maxGoalTime);
            for (int j = 0; j < t; j++)
            {
                realValue += (goalValue - realValue) / t;
                currentValue = Mathf.CeilToInt(realValue);
                AddHistoryValue(currentValue);
            }
            i += t;
        }
    }
    public void SetGraph(StockGraph stockGraph)
    {
        this.stockGraph = stockGraph;
    }
    /// <summary>
    /// realValue restarts from the loaded integer price. A saved history replaces the array at its
    /// saved length, which can differ from historyLength, and its last slot is overwritten with the
    /// loaded price. A missing or empty list keeps the current array.
    /// </summary>
    protected override void SetData()
    {
        currentValue = HandleData.StringToInt(currentValue, saveData.Get("CurrentValue"));
        realValue = currentValue;
        ArrayList values = saveData.GetArrayList("LastValues");
        if (values != null && values.Count > 0)
        {
            int[] tempValues = new int[values.Count];
            for (int i = 0; i < tempValues.Length; i++)
            {
                if (i == tempValues.Length - 1)
                {
                    tempValues[i] = currentValue;
                }
                else
                {
                    tempValues[i] = HandleData.StringToInt(0, values[i].ToString());
                }
            }
            lastValues = tempValues;
        }
    }
    /// <summary>
    /// Only ID, history and price are written; goal value and goal time are not.
    /// </summary>
    public override Hashtable GetData()
    {
        saveData.Set("ID", id);
        saveData.Set("LastValues", lastValues);
        saveData.Set("CurrentValue", currentValue);
        return base.GetData();
    }
}
