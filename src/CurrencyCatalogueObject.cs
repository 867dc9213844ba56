using UnityEngine;

/// <summary>
/// Currency tag of a catalogue badge ("Gems" or "Pearls"). On an item badge it is the price, on a
/// currency badge the amount bought. A converter also shows what it costs in the "SubContent"
/// child (label "SubContent/Amount").
/// </summary>
public class CurrencyCatalogueObject : CurrencyObject
{
	private Transform subContent;
	private UILabel subAmountLabel;

	/// <summary>
	/// Shows the tag when type is its currency. Every content type shows the plain amount; a store
	/// front has no amount and hides the tag.
	/// </summary>
	public void UpdateObject(CatalogueBadge.ContentTypes contentType, Currency.Types type, int amount)
	{
		if (contentType == CatalogueBadge.ContentTypes.StoreFront)
		{
			gameObject.SetActive(false);
			return;
		}

		UpdateObject(type, amount);
	}

	/// <summary>
	/// Shows subAmount in the sub content; zero hides it.
	/// </summary>
	public void UpdateSubContent(int subAmount)
	{
		if (subContent == null)
		{
			subContent = CachedTransform.FindChild("SubContent");

			if (subContent == null)
			{
				return;
			}

			Transform amount = subContent.FindChild("Amount");
			subAmountLabel = amount != null ? amount.GetComponent<UILabel>() : subContent.GetComponent<UILabel>();
		}

		subContent.gameObject.SetActive(subAmount > 0);

		if (subAmount > 0 && subAmountLabel != null)
		{
			subAmountLabel.text = subAmount.ToString();
		}
	}
}
