using UnityEngine;

/// <summary>
/// Tutorial step part to un-equip items
/// </summary>
public class TutorialStepPartUnEquipItems : TutorialStepExecutePart
{
}
