/*
 * Tracks one tutorial arrow target, either an entity or a grid position, and is polled through
 * ShowFloaterArrow. When the player comes near the target, or the arrow is meant to stay on the
 * object, it pauses the interface arrow and attaches a TutorialArrowFloater to the entity or to
 * the player. When the player moves away again it resumes the interface arrow and detaches the
 * floater.
 */
using UnityEngine;

public class TutorialFloaterArrowWatcher
{
    private Entity targetEntity;
    private Vector3 targetPosition;
    private bool showFloater;
    private TutorialFloater lastFloater;

    private bool overObjectOnly;
    private TutorialStepPartArrow.TutorialArrowType arrowType;
    /// <summary>
    /// This direction is applied only to floaters placed on an entity.
    /// </summary>
    [SerializeField] FloaterObject.TargetDirections targetDirection;
    private string preferedFloaterID;

    private bool checkGroundType;
    private WorldData.GroundType groundType;

    public Entity TargetEntity { get { return targetEntity; } }

    public Vector3 TargetPosition { get { return targetPosition; } }

    public TutorialFloater LastFloater { get { return lastFloater; } }

    public bool OverObjectOnly { get { return overObjectOnly; } set { overObjectOnly = value; } }
    public TutorialStepPartArrow.TutorialArrowType ArrowType { get { return arrowType; } set { arrowType = value; } }
    public FloaterObject.TargetDirections TargetDirection { get { return targetDirection; } set { targetDirection = value; } }
    public string PreferedFloaterID { get { return preferedFloaterID; } set { preferedFloaterID = value; } }
    public bool CheckGroundType { get { return checkGroundType; } set { checkGroundType = value; } }
    public WorldData.GroundType GroundType { get { return groundType; } set { groundType = value; } }

    public void Assign(Vector2 pos, TutorialStepPartArrow.TutorialArrowType _arrowType)
    {
        arrowType = _arrowType;
        // Grid x and y become world x and z, and the height is sampled at the truncated cell, so
        // (3.7, 5.2) reads the height of (3, 5).
        targetPosition = new Vector3(pos.x, GridData.GetHeight((int)pos.x, (int)pos.y), pos.y);
    }

    /// <summary>
    /// targetPosition isn't set here; ShowFloaterArrow copies it from the entity on every poll.
    /// </summary>
    public void Assign(Entity entity, bool _overObjectOnly, TutorialStepPartArrow.TutorialArrowType _arrowType, string _preferedFloaterID = "", bool _checkGroundType = false, WorldData.GroundType _groundType = WorldData.GroundType.GRASS)
    {
        arrowType = _arrowType;
        overObjectOnly = _overObjectOnly;
        targetEntity = entity;
        preferedFloaterID = _preferedFloaterID;
        checkGroundType = _checkGroundType;
        groundType = _groundType;
    }

    public void Remove()
    {
        // This detaches the floater through UpdateFloater, which removes it by id from its
        // entity's FloaterData, but it leaves showFloater and the paused interface arrow as they
        // are.
        if (showFloater && lastFloater != null)
        {
            lastFloater.UpdateFloater(null, Vector3.zero);
        }
    }

    public bool ShowFloaterArrow()
    {
        if (targetEntity != null)
        {
            targetPosition = targetEntity.CachedTransform.position;
        }

        // The floater is shown only while it isn't showing yet. The squared distance limit of 10
        // is about 3.16 units, so a player 3 units away (9) triggers it.
        if (!showFloater && (overObjectOnly || (Manager<GameManager>.Instance.Player.CachedTransform.position - targetPosition).sqrMagnitude < 10.0f || targetEntity != null && targetEntity.NPC != null && targetEntity.NPC.AlwaysShowFloater))
        {
            Manager<TutorialArrowManager>.Instance.PauseInterfaceArrow();
            if (targetEntity != null)
            {
                lastFloater = targetEntity.FloaterData.Add(FloaterObjects.FloaterTypes.TutorialArrowFloater, "TUTORIALARROW", ButtonFloater.ButtonFloaterTypes.Action, false, true) as TutorialFloater;
                lastFloater.SetTutorialData(arrowType, preferedFloaterID, checkGroundType, groundType);
                lastFloater.TargetDirection = targetDirection;
                lastFloater.UpdateFloaterPosition();
            }
            else
            {
                // A target with no entity puts the floater on the player and moves it to the
                // target point.
                lastFloater = Manager<GameManager>.Instance.Player.FloaterData.Add(FloaterObjects.FloaterTypes.TutorialArrowFloater, "TUTORIALARROW", ButtonFloater.ButtonFloaterTypes.Action, false, true) as TutorialFloater;
                lastFloater.SetTutorialData(arrowType, preferedFloaterID, checkGroundType, groundType);
                lastFloater.WorldPosition = targetPosition;
            }
            showFloater = true;
        }
        else if (!overObjectOnly)
        {
            if ((Manager<GameManager>.Instance.Player.CachedTransform.position - targetPosition).sqrMagnitude > 10.0f)
            {
                if (targetEntity == null || targetEntity.NPC == null || !targetEntity.NPC.AlwaysShowFloater)
                {
                    if (showFloater)
                    {
                        Manager<TutorialArrowManager>.Instance.ResumeInterfaceArrow();
                        lastFloater.UpdateFloater(null, Vector3.zero);
                        showFloater = false;
                    }
                }
            }
        }

        // Reports whether the tutorial floater is showing after this poll.
        return showFloater;
    }
}
