/*
 * Holds the state shared by catalogue tile types: content type, the price currency and amount, the
 * owning badge, and named caches of labels and currency widgets. Initialize stores the badge and
 * then runs the subclass's InitializeBase, which fills those caches; the helpers below act on
 * every cached currency widget at once.
 */
using UnityEngine;

using System.Collections.Generic;

public class CatalogueObjectBadge : UIObject
{
    protected CatalogueBadge.ContentTypes contentType;

    protected Currency.Types currencyType;

    protected int amount;

    protected CatalogueBadge badge;

    protected Dictionary<string, CurrencyCatalogueObject> currencyObjects = new Dictionary<string, CurrencyCatalogueObject>();

    protected Dictionary<string, UILabel> cachedLabels = new Dictionary<string, UILabel>();

    #region Properties
    public CatalogueBadge.ContentTypes ContentType
    {
        get { return contentType; }
    }

    public Currency.Types CurrencyType
    {
        get { return currencyType; }
    }

    public int Amount
    {
        get { return amount; }
    }
    #endregion

    #region Initialization
    /// <summary>
    /// The badge is stored before InitializeBase runs, so an override can already read it.
    /// </summary>
    public void Initialize(CatalogueBadge badge)
    {
        this.badge = badge;
        InitializeBase();
    }
    #endregion

    #region UI
    /// <summary>
    /// Every widget receives the same content type, currency and amount; subAmount defaults to 0.
    /// </summary>
    protected void UpdateCurrencyObjects(int subAmount = 0)
    {
        foreach (KeyValuePair<string, CurrencyCatalogueObject> currencyObject in currencyObjects)
        {
            currencyObject.Value.UpdateObject(contentType, currencyType, amount);
            currencyObject.Value.UpdateSubContent(subAmount);
        }
    }

    protected void ClearCurrencyObjects()
    {
        foreach (KeyValuePair<string, CurrencyCatalogueObject> currencyObject in currencyObjects)
        {
            currencyObject.Value.Disable();
        }
    }
    #endregion
}
