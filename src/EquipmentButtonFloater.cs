/*
 * An animated button floater for the equipped item. When its name matches the equipped item's ID
 * and the item's current stage allows dragging, it sits on the action indicator's target area as a
 * draggable equipment button. Dragging is refused during the intro tutorial. The directional
 * offset applies while fishing, or while the floater is not being dragged.
 */
using UnityEngine;

public class EquipmentButtonFloater : AnimatedButtonFloater
{
    #region Initializing

    public override void InitializeBase()
    {
        base.InitializeBase();
    }

    public override void Enable()
    {
        base.Enable();

        if (Manager<GameManager>.Instance.Player.EquipedItem != null && name == Manager<GameManager>.Instance.Player.EquipedItem.ID &&
            Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.IsFLoaterDraggable) {
            worldPosition = Manager<GameManager>.Instance.Player.AreaIndicators.ActionIndicator.TargetArea;
            // Inside this branch the flag is already true, so this always makes the floater
            // draggable.
            IsDraggable = Manager<GameManager>.Instance.Player.EquipedItem.CurrentStage.EquipmentData.IsFLoaterDraggable;
            ButtonFloaterType = ButtonFloaterTypes.Equipment;
        }
    }

    #endregion

    #region Interaction

    public override void StopMovement()
    {
        // Only a handled drag snaps the floater back to the action indicator, before the base
        // finishes stopping.
        if (isHandlingMovement) {
            worldPosition = Manager<GameManager>.Instance.Player.AreaIndicators.ActionIndicator.TargetArea;
        }

        base.StopMovement();
    }

    public override bool CanMove()
    {
        if (Manager<TutorialManager>.Instance.IntroTutorial) {
            return false;
        }

        return base.CanMove();
    }

    #endregion

    #region UI

    public override void UpdatePositionOffset()
    {
        if (Manager<GameManager>.Instance.Player.IsFishing || !IsMoving) {
            CachedTransform.localPosition += GetPositionOffset(targetDirection);
        }
    }

    #endregion
}
