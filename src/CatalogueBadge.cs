/*
 * Holds three child badges, one per ContentTypes value, and shows the one matching the content it
 * was last given. InitializeBase fills the badges dictionary by looking up a child named after
 * each enum member. Each public UpdateBadge overload then calls the private UpdateBadge to enable
 * the matching badge and disable the others, and hands its data to that badge. The typed
 * properties and Current read the dictionary, so they only work after InitializeBase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CatalogueBadge : ScrollViewObject<CatalogueBadge> {
    public enum ContentTypes {
        Currency,
        Item,
        StoreFront
    }

    public CatalogueCurrencyBadge CurrencyBadge {
        get { return badges[ContentTypes.Currency] as CatalogueCurrencyBadge; }
    }

    public CatalogueItemBadge ItemBadge {
        get { return badges[ContentTypes.Item] as CatalogueItemBadge; }
    }

    public CatalogueObjectBadge Current {
        get { return badges[contentType]; }
    }

    public CatalogueStoreFrontBadge StoreFrontBadge {
        get { return badges[ContentTypes.StoreFront] as CatalogueStoreFrontBadge; }
    }

    /// <summary>
    /// Starts as Currency, the first enum value, so Current returns the currency badge until an
    /// overload picks another type.
    /// </summary>
    private ContentTypes contentType;
    private Dictionary<ContentTypes, CatalogueObjectBadge> badges = new Dictionary<ContentTypes, CatalogueObjectBadge>();

    public override void InitializeBase() {
        base.InitializeBase();

        foreach (ContentTypes contentType in Enum.GetValues(typeof(ContentTypes))) {
			// The child path comes from the enum name, e.g. Content/StoreFront; a second
			// InitializeBase on the same instance would add a duplicate key and throw.
			badges.Add(contentType, CachedTransform.FindChild("Content/" + contentType.ToString()).GetComponent<CatalogueObjectBadge>());
            badges[contentType].Initialize(this);
        }
    }

    private void UpdateBadge(ContentTypes contentType) {
        this.contentType = contentType;

        // Chooses by each badge's own ContentType, not by its dictionary key.
        foreach (CatalogueObjectBadge badge in badges.Values) {
            if (badge.ContentType == contentType) {
                badge.Enable();
            } else {
                badge.Disable();
            }
        }
    }

    /// <summary>
    /// Casts directly rather than with as, so a wrong component type throws here instead of
    /// yielding null as the properties do.
    /// </summary>
    public void UpdateBadge(InAppPurchase inAppPurchase, bool subscriptionPurchase = false) {
        UpdateBadge(ContentTypes.Currency);

        ((CatalogueCurrencyBadge)badges[ContentTypes.Currency]).UpdateBadge(inAppPurchase, subscriptionPurchase);
    }

	public void UpdateBadge(CurrencyConverter converter) {
        UpdateBadge(ContentTypes.Currency);

        ((CatalogueCurrencyBadge)badges[ContentTypes.Currency]).UpdateBadge(converter);
    }

    public void UpdateBadge(Item item) {
        UpdateBadge(ContentTypes.Item);

        ((CatalogueItemBadge)badges[ContentTypes.Item]).UpdateBadge(item);
    }

    public void UpdateBadge(Item item, Currency.Types currencyType, int amount) {
        UpdateBadge(ContentTypes.Item);

        ((CatalogueItemBadge)badges[ContentTypes.Item]).UpdateBadge(item, currencyType, amount);
    }

    public void UpdateBadge(CatalogueStoreFrontSet catalogueStoreFrontSet) {
        UpdateBadge(ContentTypes.StoreFront);

        ((CatalogueStoreFrontBadge)badges[ContentTypes.StoreFront]).UpdateBadge(catalogueStoreFrontSet);
    }
}
