/// <summary>
/// Deploys the target entity's item through the item system after a sow motion lasting 57.5% of
/// that animation's length, with animation mixing turned off.
/// </summary>
public class ActionDeploying : CharacterAction
{
	public override void Initialize(Character _character, UnityEngine.Vector3 _targetPosition, Entity _targetEntity)
	{
		base.Initialize(_character, _targetPosition, _targetEntity);
		this.animation = "sow";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.575f;
		this.updateMixing = false;
	}

	public override void Handle()
	{
		Manager<GameManager>.Instance.ItemSystem.DeployItem(this.targetEntity.Item);
		base.Handle();
	}
}
