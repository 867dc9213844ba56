/*
 * Places a tutorial arrow floater relative to another floater on the target entity or on the
 * player's equipped item. SetTutorialData stores the preferred floater id and an optional
 * ground-type check. GetPositionOffset uses them to work out the offset from this floater to the
 * chosen one, raised by 200 on y and by OffsetZ on z. GetHideFloater hides the arrow during camera
 * transitions, while the player is inactive or talking, or when the in-game menu is off, and hides
 * WATERDROP and CLOCK ids during the intro tutorial.
 */
using UnityEngine;

public class TutorialFloater : FloaterObject
{
    [SerializeField]
    private float _offsetZ = 200f;

    /// <summary>
    /// The last offset that passed the ground check. It is returned while the preferred button
    /// floater is missing or on the wrong ground.
    /// </summary>
    private Vector3 lastCorrectPosition;

    private string preferedFloaterID;

    private bool checkGroundType;
    private WorldData.GroundType groundType;

    private TutorialStepPartArrow.TutorialArrowType targetEntityType;

    public string PreferedFloaterID
    {
        get
        {
            return preferedFloaterID;
        }

        set
        {
            preferedFloaterID = value;
        }
    }
    public bool CheckGroundType
    {
        get
        {
            return checkGroundType;
        }

        set
        {
            checkGroundType = value;
        }
    }
    public WorldData.GroundType GroundType
    {
        get
        {
            return groundType;
        }

        set
        {
            groundType = value;
        }
    }
    public TutorialStepPartArrow.TutorialArrowType TargetEntityType
    {
        get
        {
            return targetEntityType;
        }

        set
        {
            targetEntityType = value;
        }
    }

    public float OffsetZ
    {
        get
        {
            return _offsetZ;
        }
    }

    public override bool GetHideFloater()
    {
        // && binds tighter than ||, so the intro-tutorial test applies only to the WATERDROP and
        // CLOCK ids.
        return entity == null || Manager<GameManager>.Instance.CameraSystem.IsTransitioning || Manager<GameManager>.Instance.Player.IsInactive || !Manager<MenuManager>.Instance.InGameMenu.Enabled || Manager<GameManager>.Instance.Player.IsTalking || Manager<TutorialManager>.Instance.IntroTutorial && (id == "WATERDROP" || id == "CLOCK");
    }

    public void SetTutorialData(TutorialStepPartArrow.TutorialArrowType _targetEntityType, string _preferedFloaterID = "", bool _checkGroundType = false, WorldData.GroundType _groundType = WorldData.GroundType.GRASS)
    {
        targetEntityType = _targetEntityType;
        preferedFloaterID = _preferedFloaterID;
        checkGroundType = _checkGroundType;
        groundType = _groundType;
    }

    public override Vector3 GetPositionOffset(TargetDirections _targetDirection = TargetDirections.Down)
    {
        if (type == FloaterObjects.FloaterTypes.TutorialArrowFloater)
        {
            Entity entity = this.entity;

            // The equipped item becomes the target in two cases: the arrow is on the player, the
            // item has button floaters and the type is not TargetPosition; or the type is
            // SelectedItemFloater and an item is equipped.
            if (entity == Manager<GameManager>.Instance.Player && Manager<GameManager>.Instance.Player.EquipedItem != null && Manager<GameManager>.Instance.Player.EquipedItem.FloaterData.ButtonFloaters.IsFilled() && TargetEntityType != TutorialStepPartArrow.TutorialArrowType.TargetPosition || Manager<GameManager>.Instance.Player.EquipedItem != null && TargetEntityType == TutorialStepPartArrow.TutorialArrowType.SelectedItemFloater)
            {
                entity = Manager<GameManager>.Instance.Player.EquipedItem;
            }

            FloaterObject floaterObject = null;

            // A floater in Floaters with the preferred id takes priority over the button floaters.
            if (!string.IsNullOrEmpty(PreferedFloaterID) && entity.FloaterData.Floaters.IsFilled() && entity.FloaterData.Floaters.ContainsKey(PreferedFloaterID))
            {
                floaterObject = entity.FloaterData.Floaters[PreferedFloaterID];
            }

            if (floaterObject)
            {
                // The offset is the other floater's local position minus this one's, plus 200 on y
                // and OffsetZ on z; for example, a target at (10, 0, 0) and this floater at the
                // origin give (10, 200, 200) with the default OffsetZ.
                return new Vector3(floaterObject.CachedTransform.localPosition.x - CachedTransform.localPosition.x, floaterObject.CachedTransform.localPosition.y - CachedTransform.localPosition.y + 200f, floaterObject.CachedTransform.localPosition.z - CachedTransform.localPosition.z + OffsetZ);
            }
            else if (entity.FloaterData.ButtonFloaters.IsFilled())
            {
                // With no preferred id, the first button floater is used.
                if (string.IsNullOrEmpty(PreferedFloaterID))
                {
                    return new Vector3(entity.FloaterData.ButtonFloaters[0].CachedTransform.localPosition.x - CachedTransform.localPosition.x, entity.FloaterData.ButtonFloaters[0].CachedTransform.localPosition.y - CachedTransform.localPosition.y + 200f, entity.FloaterData.ButtonFloaters[0].CachedTransform.localPosition.z - CachedTransform.localPosition.z + OffsetZ);
                }
                else
                {
                    ButtonFloater bF = entity.FloaterData.ButtonFloaters.Find(b => b.ID == PreferedFloaterID);

                    // With CheckGroundType on, the ground under the first button floater's world
                    // cell must equal GroundType and hold no ground transition. If that fails, or
                    // no button floater has the id, the previous good offset is kept.
                    if (bF == null || CheckGroundType && (GroundType != Manager<GameManager>.Instance.Player.World3D.WorldData.GroundLayer[(int)entity.FloaterData.ButtonFloaters.First().WorldPosition.x, (int)entity.FloaterData.ButtonFloaters.First().WorldPosition.z] || GroundType == Manager<GameManager>.Instance.Player.World3D.WorldData.GroundLayer[(int)entity.FloaterData.ButtonFloaters.First().WorldPosition.x, (int)entity.FloaterData.ButtonFloaters.First().WorldPosition.z] && Manager<GameManager>.Instance.Player.World3D.WorldData.GroundTransitionLayer[(int)entity.FloaterData.ButtonFloaters.First().WorldPosition.x, (int)entity.FloaterData.ButtonFloaters.First().WorldPosition.z] != null))
                    {
                        return lastCorrectPosition;
                    }
                    else
                    {
                        lastCorrectPosition = new Vector3(bF.CachedTransform.localPosition.x - CachedTransform.localPosition.x, bF.CachedTransform.localPosition.y - CachedTransform.localPosition.y + 200f, bF.CachedTransform.localPosition.z - CachedTransform.localPosition.z + OffsetZ);

                        return lastCorrectPosition;
                    }
                }
            }
        }

        // Other floater types, and entities with no matching floaters, get only the z offset.
        return new Vector3(0f, 0f, OffsetZ);
    }
}
