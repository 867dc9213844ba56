using UnityEngine;

/// <summary>
/// Unlock objective: done when the structure with the objective's ID (a bridge or gate) is unlocked one stage.
/// </summary>
[System.Serializable]
public class ObjectiveUnlock : ObjectiveStructure
{
}
