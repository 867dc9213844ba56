using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The packs of one currency set up on the InAppPurchaseManager.
/// </summary>
[Serializable]
public class CurrencyPurchases
{
	[SerializeField]
	private List<CurrencyPurchase> purchases = new List<CurrencyPurchase>();

	public List<CurrencyPurchase> Purchases { get { return purchases; } }
}
