/*
 * Removes a weed, plant or other entity after a short pick-up motion. For plants it first grants
 * the plant's harvest XP, and for weeds it also counts the weed achievement, before the entity is
 * removed.
 */
using UnityEngine;

public class ActionDestroying : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		this.animation = "pickupitem";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.5f;
		this.updateMixing = false;
		this.character.LookAtPoint(this.targetEntity.CachedTransform.position);
	}

	public override void Handle()
	{
		if (this.targetEntity.Plant != null)
		{
			Manager<LevelManager>.Instance.AddXP(this.targetEntity.Plant.CurrentStage.HarvestXP, true, false);
			Manager<AudioManager>.Instance.Play("destroy-weed", false, 0f, false);
		}
		if (this.targetEntity.Plant != null && this.targetEntity.Plant.Data.Category == PlantData.Categories.Weed)
		{
			Manager<AchievementsManager>.Instance.HandleWeedRemoved(false);
		}
		// Plants get the DESTROYWEED effect on removal; any other entity passes an empty effect
		// name.
		this.targetEntity.RemoveObject(true, true, (this.targetEntity.Plant != null) ? "DESTROYWEED" : string.Empty, default(Vector3));
		base.Handle();
	}
}
