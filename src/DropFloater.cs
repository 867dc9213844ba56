/*
 * A draggable drop button floater. It sits on the drop indicator's target area, or on the fishing
 * bobber when it cannot move during fishing. On farm ground it is shown only on the last clicked
 * tile. Dragging is refused while the quick inventory filters for burying. After an interaction,
 * the suggestions and the quick inventory are refreshed.
 */
using UnityEngine;

public class DropFloater : StaticButtonFloater
{
    #region Getters

    protected override bool FloaterAllowed
    {
        get
        {
            // The last clicked tile's x and z are cast to int to look up farm ground.
            if (Manager<GameManager>.Instance.Player.World3D.WorldData.IsFarmGroundAt((int)Manager<GameManager>.Instance.Player.Controls.LastClickedTile.x, (int)Manager<GameManager>.Instance.Player.Controls.LastClickedTile.z)) {
				return GridData.IsSameTile(worldPosition, Manager<GameManager>.Instance.Player.Controls.LastClickedTile);
			}

            return base.FloaterAllowed;
        }
    }

    #endregion

    #region Initializing

    public override void InitializeBase()
    {
        base.InitializeBase();

        IsDraggable = true;
    }

    public override void Enable()
    {
        // The base height is set before base.Enable runs: 200 while fishing, 124 otherwise.
        SetBaseHeight(Manager<GameManager>.Instance.Player.IsFishing ? 200 : 124);

        base.Enable();

        // A movable floater snaps to the drop indicator. An immovable one follows the bobber when
        // fishing, and otherwise keeps its position.
        if (CanMove()) {
            worldPosition = Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea;
        }
        else if (Manager<GameManager>.Instance.Player.IsFishing) {
            UpdateBobberPosition();
        }
    }

    #endregion

    public void UpdateBobberPosition()
    {
        worldPosition = Manager<GameManager>.Instance.FishSystem.Bobber.position;
    }

    #region Interaction

    public override void StopMovement()
    {
        // Without an active drag, returning early keeps worldPosition from being reset to the
        // indicator.
        if (!isHandlingMovement) {
            return;
        }

        base.StopMovement();
        worldPosition = Manager<GameManager>.Instance.Player.AreaIndicators.DropIndicator.TargetArea;
    }

    public override bool CanMove()
    {
        // Both the automatic and the manual filter must differ from Burying before the base rule
        // is consulted.
        return Manager<MenuManager>.Instance.QuickInventory.AutomaticFilterType != QuickInventory.FilterTypes.Burying
            && Manager<MenuManager>.Instance.QuickInventory.FilterType != QuickInventory.FilterTypes.Burying && base.CanMove();
    }

    public override void Interact()
    {
        base.Interact();

        ((SuggestionIndicator)Manager<GameManager>.Instance.Player.AreaIndicators.SuggestionIndicator).UpdateSuggestions();
        Manager<GameManager>.Instance.Player.ExtraUpdateQuickInventory();
    }

    #endregion

    public override void UpdatePositionOffset()
    {
        // The directional offset applies while fishing, or while the floater is not being dragged.
        if (Manager<GameManager>.Instance.Player.IsFishing || !IsMoving) {
            CachedTransform.localPosition += GetPositionOffset(targetDirection);
        }
    }
}
