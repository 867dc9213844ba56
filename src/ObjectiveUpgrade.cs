using UnityEngine;

/// <summary>
/// Upgrade objective: done when the structure with the objective's ID is upgraded one stage.
/// </summary>
[System.Serializable]
public class ObjectiveUpgrade : ObjectiveStructure
{
}
