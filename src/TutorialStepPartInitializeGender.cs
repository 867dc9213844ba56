/*
 * Tutorial step part that initializes the player's outfit gender data entry for the player's
 * current gender, then runs the base step logic.
 */
using UnityEngine;

public class TutorialStepPartInitializeGender : TutorialStepExecutePart
{
	public override void Execute(bool priority)
	{
		Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].Initialize();
		base.Execute(priority);
	}

	public override void CleanupPart()
	{
		base.CleanupPart();
	}
}
