using UnityEngine;

/// <summary>
/// Bury objective: counts buried items of one ID or of one item category.
/// </summary>
[System.Serializable]
public class ObjectiveBury : ObjectiveItemCategory
{
}
