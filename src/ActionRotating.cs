/*
 * Rotates the item of the player's rotatable object through the item system after a glove motion
 * lasting 35% of its animation length; the target position is not used.
 */
using UnityEngine;

public class ActionRotating : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		this.animation = "gloverotateobject";
		this.length = this.character.AnimationComponent.Length(this.animation) * 0.35f;
		this.updateMixing = false;
	}

	public override void Handle()
	{
		Manager<GameManager>.Instance.ItemSystem.RotateItem((this.character as Player).RotatableObject.Item);
		base.Handle();
	}
}
