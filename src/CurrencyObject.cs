using UnityEngine;

/// <summary>
/// A price tag for one currency (for example "GemPrice" or "PearlPrice"): it shows itself with the
/// amount only when the price asked is in its own currency. The currency is read from the
/// GameObject's name ("Gem...", "Pearl...", "SpeedUp...").
/// </summary>
public class CurrencyObject : UIObject
{
	private Currency.Types currencyType;
	private UILabel amountLabel;
	private bool cached;

	public override void InitializeBase()
	{
		base.InitializeBase();
		Cache();
	}

	/// <summary>
	/// Shows the tag with amount when type is its currency, hides it otherwise.
	/// </summary>
	public virtual void UpdateObject(Currency.Types type, int amount)
	{
		Cache();

		bool isShown = type == currencyType;
		gameObject.SetActive(isShown);

		if (isShown && amountLabel != null)
		{
			amountLabel.text = amount.ToString();
		}
	}

	/// <summary>
	/// The tags are often used without their owner running InitializeBase, so the lookup happens
	/// on first use.
	/// </summary>
	private void Cache()
	{
		if (cached)
		{
			return;
		}

		cached = true;
		currencyType = name.StartsWith("Pearl") ? Currency.Types.Pearls : (name.StartsWith("SpeedUp") ? Currency.Types.SpeedUps : Currency.Types.Gems);

		Transform label = CachedTransform.FindChild("Price");
		if (label == null)
		{
			label = CachedTransform.FindChild("Amount");
		}

		amountLabel = label != null ? label.GetComponent<UILabel>() : GetComponentInChildren<UILabel>();
	}
}
