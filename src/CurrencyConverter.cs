using System;
using UnityEngine;

/// <summary>
/// An in-game exchange offered in the catalogue: pay an amount of one currency for an amount of
/// another, e.g. 10 pearls for 500 gems.
/// </summary>
[Serializable]
public class CurrencyConverter
{
	[SerializeField] private string id = string.Empty;
	[SerializeField] private bool enabled = true;
	[SerializeField] private Currency.Types fromType = Currency.Types.Pearls;
	[SerializeField] private int fromAmount = 0;
	[SerializeField] private Currency.Types toType = Currency.Types.Gems;
	[SerializeField] private int toAmount = 0;
	[SerializeField] private Mesh catalogueMesh = null;

	public string Id { get { return id; } }
	public bool Enabled { get { return enabled; } }
	public int FromAmount { get { return fromAmount; } }
	public Currency.Types ToType { get { return toType; } }
	public int ToAmount { get { return toAmount; } }
	public Mesh CatalogueMesh { get { return catalogueMesh; } }

	/// <summary>
	/// Takes FromAmount of FromType and gives ToAmount of ToType; when the player has too little,
	/// the not-enough message shows and nothing changes.
	/// </summary>
	public void Convert()
	{
		if (Manager<DataManager>.Instance.PlayerData.Currency.HandleTransaction(fromType, fromAmount, false))
		{
			Manager<DataManager>.Instance.PlayerData.Currency.Add(toType, toAmount);
			HandleData.SaveGame();
		}
	}
}
