using UnityEngine;

/// <summary>
/// Donate objective: counts collectables donated to the museum, of one ID or of one collectable type.
/// </summary>
[System.Serializable]
public class ObjectiveDonate : ObjectiveCollectable
{
}
