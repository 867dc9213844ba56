/*
 * Moves either the player or every NPC of one type to a fixed grid point when the step part runs.
 * The point's height comes from the grid.
 */
using UnityEngine;

/// <summary>
/// Tutorial step part teleport - teleports a target within the world
/// </summary>
public class TutorialStepPartTeleport : TutorialStepExecutePart
{
    [SerializeField]
    private Vector2 teleportPosition = Vector2.zero;

    [SerializeField]
    private TeleportTarget target = TeleportTarget.NPC;

    /// <summary>
    /// The target type
    /// </summary>
    public enum TeleportTarget
    {
        NPC,
        Player,
    }

    [SerializeField]
    private NPC.NPCType npcTarget;

    #region Properties

    public Vector2 TeleportPosition
    {
        get { return teleportPosition; }
        set { teleportPosition = value; }
    }

    public TeleportTarget Target
    {
        get { return target; }
        set { target = value; }
    }

    public NPC.NPCType NpcTarget
    {
        get { return npcTarget; }
        set { npcTarget = value; }
    }
    #endregion
    public override void Execute(bool priority)
    {
        ExecuteTeleport();

        base.Execute(priority);
    }

    public void ExecuteTeleport()
    {
        // Vector2 x and y become world x and z, and the height uses the coordinates truncated to
        // int. For example, (3.7, 5.2) gives GetHeight(3, 5, 0) and the position (3.7, height,
        // 5.2).
        Vector3 newPos = new Vector3(teleportPosition.x, GridData.GetHeight((int)teleportPosition.x, (int)teleportPosition.y, 0), teleportPosition.y);
        switch (target)
        {
            case TeleportTarget.NPC:
                // Every NPC whose type matches is moved to the same point; if none matches,
                // nothing moves.
                foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
                    if (npc.npcType == npcTarget)
                        npc.CachedTransform.position = newPos;
                break;
            case TeleportTarget.Player:
                Manager<GameManager>.Instance.Player.CachedTransform.position = newPos;
                break;
        }
    }
}
