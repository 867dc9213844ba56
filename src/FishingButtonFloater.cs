/*
 * A draggable fishing-rod button. Before fishing, it is placed on a fishing tile near the player
 * and marked "Denied" where casting is not allowed. While fishing, it follows the bobber and shows
 * "Cancel" when no catch bar floater is running. Its InteractionStates icon is made from a prefab
 * under IconHolder, and CatchFishBarFloater also sets that icon's state.
 */
using System;
using UnityEngine;

public class FishingButtonFloater : ButtonFloater
{
    #region Cached fields

    /// <summary>
    /// This is null if the instantiated prefab has no InteractionStates component.
    /// </summary>
    private InteractionStates interactionState;

    public InteractionStates InteractionState
    {
        get
        {
            return interactionState;
        }
    }

    #endregion

    #region Initializing

    public override void Initialize(string id, FloaterObjects.FloaterTypes type, Entity entity, Vector3 worldPosition)
    {
        base.Initialize(id, type, entity, worldPosition);

        // IconHolder must be cached before AddInteractionObject, which parents the icon to it.
        cachedTransforms.Add("IconHolder", CachedTransform.FindChild("IconHolder"));

        AddInteractionObject(Resources.Load("Prefabs/UI/Objects/Icons/Interaction/InteractionFishing_Rod"));

        radius = 3;
        IsDraggable = true;
    }

    public override void Enable()
    {
        // The base height is set before base.Enable: 200 while fishing, 124 otherwise.
        SetBaseHeight(Manager<GameManager>.Instance.Player.IsFishing ? 200 : 124);
        base.Enable();

        if (Manager<GameManager>.Instance.Player.IsFishing) {
            UpdateBobberPosition();
        }
        else {
            SetStartPosition();
            ClampFloater();
        }
    }

    #endregion

    public void UpdateBobberPosition()
    {
        worldPosition = Manager<GameManager>.Instance.FishSystem.Bobber.position;
    }

    public override void UpdateToMousePosition(bool isWaterPlane = false)
    {
        // The base is always asked to project onto the water plane, whatever the argument. The
        // position is then clamped, and the player turns to face it.
        base.UpdateToMousePosition(true);
        ClampFloater();
        Manager<GameManager>.Instance.Player.LookAtPoint(worldPosition);

        UpdateVisual();
    }

    public void AddInteractionObject(UnityEngine.Object interactionObject)
    {
        // Each call creates a new icon and replaces the stored interaction state with the new one.
        Transform interactionTransform = ((GameObject)Instantiate(interactionObject)).transform;
        interactionState = interactionTransform.GetComponent<InteractionStates>();
        if (interactionState != null) {
            interactionState.InitializeBase();
        }
        interactionTransform.parent = cachedTransforms["IconHolder"];
        interactionTransform.ResetLocal();
    }

    public override bool CanMoveTo(Vector3 position)
    {
        // The test uses the current worldPosition rounded to whole tiles, e.g. (3.6, 0, -1.2)
        // becomes tile (4, -1). A tile that borders a bridge, or that the fish system marks as
        // blocked, is refused.
        bool bordersBridge = Manager<GameManager>.Instance.ExteriorWorldData.BordersBridge(Mathf.RoundToInt(worldPosition.x), Mathf.RoundToInt(worldPosition.z));
        return !bordersBridge && !Manager<GameManager>.Instance.FishSystem.TileIsBlocked(Mathf.RoundToInt(worldPosition.x), Mathf.RoundToInt(worldPosition.z));
    }

    #region Interaction

    public override void Interact()
    {
        // The look direction and the target are set before the base interaction runs.
        Manager<GameManager>.Instance.Player.LookAtPoint(worldPosition);
        Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = worldPosition;
        base.Interact();
    }

    #endregion

    #region UI

    public override void UpdatePositionOffset()
    {
        // The offset is applied only while fishing.
        if (Manager<GameManager>.Instance.Player.IsFishing) {
            CachedTransform.localPosition += GetPositionOffset(targetDirection);
        }
    }

    public override void SetStartPosition()
    {
        int nearX = Mathf.RoundToInt(Manager<GameManager>.Instance.Player.CenterPosition.x);
        int nearY = Mathf.RoundToInt(Manager<GameManager>.Instance.Player.CenterPosition.z);
        // Searches for a fishing tile within range 2 of the player's rounded centre, then flattens
        // the result to y = 0.
        worldPosition = Manager<GameManager>.Instance.ExteriorWorldData.GetNearFishingTile(nearX, nearY, 2);
        worldPosition.y = 0;
        UpdateVisual();
    }

    private void UpdateVisual()
    {
        // When not fishing, an allowed spot resets the icon and becomes the player's action
        // target. When fishing with an enabled catch bar floater, the icon is left as it is.
        if (!Manager<GameManager>.Instance.Player.IsFishing) {
            if (CanMoveTo(worldPosition)) {
                interactionState.ResetState();
                Manager<GameManager>.Instance.Player.CharacterActions.TargetPosition = worldPosition;
            }
            else {
				interactionState.UpdateState("Denied");
            }
        }
        else if (Manager<GameManager>.Instance.FishSystem.CatchFishBarFloater == null || !Manager<GameManager>.Instance.FishSystem.CatchFishBarFloater.enabled) {
            interactionState.UpdateState("Cancel");
        }
    }

    public override void UpdatePearls(int amount)
    {
        base.UpdatePearls(amount);
        // The icon is hidden while pearls are shown, and RemovePearls shows it again.
        cachedTransforms["IconHolder"].gameObject.SetActive(false);
    }

    public override void RemovePearls()
    {
        base.RemovePearls();
        cachedTransforms["IconHolder"].gameObject.SetActive(true);
    }
    #endregion
}
