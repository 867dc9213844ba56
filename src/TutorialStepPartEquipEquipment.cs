/*
 * Defines an execute part that keeps the base class's empty Execute and CleanupPart unchanged.
 */
using UnityEngine;

public class TutorialStepPartEquipEquipment : TutorialStepExecutePart
{

}
