using UnityEngine;

/// <summary>
/// Takes hold of the item on the target tile with the glove and switches to tool mode, so the item
/// can be moved or rotated from the tool bar.
/// </summary>
public class ActionToolMode : CharacterAction
{
	public override void Initialize(Character _character, Vector3 _targetPosition, bool handleEquipment = false)
	{
		base.Initialize(_character, _targetPosition, handleEquipment);
		// A zero target position means there is no item to take hold of.
		if (this.targetPosition != Vector3.zero)
		{
			this.animation = "gloverotateobject";
			this.length = this.character.AnimationComponent.Length(this.animation) * 0.35f;
			this.updateMixing = false;
		}
		else
		{
			this.character.Cancel();
		}
	}

	public override void Handle()
	{
		ObjectTileData objectTileData = this.character.World3D.WorldData.GetObjectTileDataLayer(this.targetPosition, this.character.WorldLayer);
		Item item = objectTileData != null && objectTileData.EntityObject != null ? objectTileData.EntityObject.Item : null;

		if (item != null)
		{
			if (Manager<MenuManager>.Instance.InGameMenu.MenuMode != InGameMenu.MenuModes.ToolMode)
			{
				Manager<MenuManager>.Instance.InGameMenu.MenuMode = InGameMenu.MenuModes.ToolMode;
				Manager<TutorialManager>.Instance.CheckConditions(TutorialStep.Condition.OpenToolMode);
			}
			Manager<MenuManager>.Instance.InGameMenu.ToolBar.UpdateItem(item);
			Manager<GameManager>.Instance.Player.Controls.MovingTarget = item;
		}

		base.Handle();
	}
}
