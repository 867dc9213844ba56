using UnityEngine;

/// <summary>
/// Catch objective: counts caught fish and insects of one ID or of one collectable type.
/// </summary>
[System.Serializable]
public class ObjectiveCatch : ObjectiveCollectable
{
}
