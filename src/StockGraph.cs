/*
 * Drives a stock chart object. Awake finds its market by ID, registers itself with it, caches the
 * pen, baseline and three label children, and runs one market step. UpdateGraph moves the pen to
 * the current value, places and colours the baseline at the player's average buying price, and
 * writes the min, max and average labels. It then passes the value history to the child
 * StockGraphVisual. Every height maps MinValue..MaxValue linearly onto 0..0.9 above the marker's
 * starting local height.
 */
using UnityEngine;

public class StockGraph : Entity
{
    public int stockMarketID;

    StockMarket stockMarket;
    Transform graphicsPen;
    Transform baseLine;
    StockGraphVisual visual;

    TextMesh minValue, maxValue, averageValue;

    /// <summary>
    /// Local Y values read in Awake, used as the zero of each marker's 0..0.9 range.
    /// </summary>
    float penStartHeight;
    float baselineStartHeight;

    public StockMarket StockMarket { get { return stockMarket; } }
    public Transform GraphicsPen { get { return graphicsPen; } }
    public Transform BaseLine { get { return baseLine; } }
    public StockGraphVisual Visual { get { return visual; } }

    protected override void Awake()
    {
        base.Awake();

        // Retrieving Stock Market instance by ID
        stockMarket = Manager<StockManager>.Instance.GetStockMarketByID(stockMarketID);
        if (stockMarket != null)
        {
            stockMarket.SetGraph(this);
        }
        else
        {
            Debug.LogWarning("[StockGraph] Couldn't find StockMarket with ID '" + stockMarketID + "'");
        }

        // References
        graphicsPen = transform.FindChild("stock_scroll/pen");
        penStartHeight = graphicsPen.localPosition.y;
        baseLine = transform.FindChild("stock_scroll/baseline");
        baselineStartHeight = baseLine.localPosition.y;
        minValue = transform.FindChild("stock_scroll/MinValue").GetComponent<TextMesh>();
        maxValue = transform.FindChild("stock_scroll/MaxValue").GetComponent<TextMesh>();
        averageValue = transform.FindChild("stock_scroll/AverageValue").GetComponent<TextMesh>();
        visual = GetComponentInChildren<StockGraphVisual>();

        // Initial market step
        if (stockMarket != null)
        {
            // The first market step runs only after all child references above are cached.
            stockMarket.MarketStep();
        }
    }

    public void UpdateGraph()
    {
        UpdatePenHeight();
        UpdateBaseLine();
        UpdateGraphicsValues();

        // The visual scales the history with the same MinValue and MaxValue, so the line matches
        // the pen and baseline.
        visual.SetHistory(stockMarket.LastValues);
    }

    void UpdateGraphicsValues()
    {
        int maxVal = stockMarket.MaxValue;
        int minVal = stockMarket.MinValue;

        // Integer midpoint, truncated: max 15 and min 10 give 12.
        averageValue.text = ((maxVal + minVal) / 2).ToString();
        maxValue.text = maxVal.ToString();
        minValue.text = minVal.ToString();
    }

    void UpdatePenHeight()
    {
        if (stockMarket == null)
            return;
        float maxPenHeight = 0.9f;
        // Position of the pen based on the current value relative to the other values within the history
        float height = penStartHeight + maxPenHeight / (stockMarket.MaxValue - stockMarket.MinValue) * (stockMarket.CurrentValue - stockMarket.MinValue);
        graphicsPen.localPosition = new Vector3(graphicsPen.localPosition.x, height + StockGraphVisual.LINE_WIDTH, graphicsPen.localPosition.z);
    }

    public void UpdateBaseLine()
    {
        float maxBaseLineHeight = 0.9f;
        // Using BuyingPrice
        int buyingPrice = Manager<StockManager>.Instance.GetStockByID(stockMarket.ID).AverageBuyPrice;

        // Hiding baseline if player doesn't hold any stocks
        if (buyingPrice == 0) { baseLine.gameObject.SetActive(false); }
        else { baseLine.gameObject.SetActive(true); }

        // Setting value
        float height = baselineStartHeight;
        // Without a holding, the hidden line simply stays at its start height.
        if (buyingPrice != 0)
        {
            height = baselineStartHeight + maxBaseLineHeight / (stockMarket.MaxValue - stockMarket.MinValue) * (buyingPrice - stockMarket.MinValue);
        }

        // Updating height and color of baseLine
        baseLine.localPosition = new Vector3(baseLine.localPosition.x, height + StockGraphVisual.LINE_WIDTH, baseLine.localPosition.z);
        MeshFilter mesh = baseLine.GetComponent<MeshFilter>();
        Vector2[] uvs = new Vector2[mesh.mesh.uv.Length];

        // The comparison is strict, so a current value equal to the buying price keeps the white
        // region.
        if (stockMarket.CurrentValue < buyingPrice) // Red color if player buyed at higher price than the current value
        {
            uvs[0] = new Vector2(0.0f, 0.3125f);
            uvs[1] = new Vector2(0.0625f, 0.3125f);
            uvs[2] = new Vector2(0.0625f, 0.25f);
            uvs[3] = new Vector2(0.0f, 0.25f);
        }
        else // White color if player buyed at lower price or the same as the current value
        {
            uvs[0] = new Vector2(0.5f, 0.4375f);
            uvs[1] = new Vector2(0.5625f, 0.4375f);
            uvs[2] = new Vector2(0.5625f, 0.3750f);
            uvs[3] = new Vector2(0.5f, 0.375f);
        }
        // Reading MeshFilter.mesh gives this object its own mesh instance, so the UV change stays
        // local to this baseline.
        mesh.mesh.uv = uvs;
    }
}
