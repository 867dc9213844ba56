using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The converters into one currency set up on the InAppPurchaseManager.
/// </summary>
[Serializable]
public class CurrencyConverters
{
	[SerializeField]
	private List<CurrencyConverter> converters = new List<CurrencyConverter>();

	public List<CurrencyConverter> Converters { get { return converters; } }
}
