using UnityEngine;

/// <summary>
/// Sell objective: counts items sold, one per stack, of one ID or of one item category.
/// </summary>
[System.Serializable]
public class ObjectiveSell : ObjectiveItemCategory
{
}
