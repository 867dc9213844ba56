/*
 * Tags a scene object with a counter kind set in the inspector and exposes it read-only through
 * Type.
 */
using UnityEngine;

public class Counter : MonoBehaviour
{
	[SerializeField]
	private CounterTypes type;

	public CounterTypes Type { get { return type; } }

	public enum CounterTypes
	{
		Counter,
		CounterLow,
		CounterSmall,
		MarketStall,
		Mannequin
	}
}
