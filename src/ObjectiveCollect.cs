using UnityEngine;

/// <summary>
/// Collect objective: counts items stored in the player's collections, and takes one off for each one removed.
/// </summary>
[System.Serializable]
public class ObjectiveCollect : ObjectiveItemCategory
{
}
