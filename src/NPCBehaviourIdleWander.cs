/*
 * Idle behaviour for an NPC the player can't see. UpdateBehaviour waves and holds when the player
 * is near, and hands back to Wander when the NPC is on screen. While the NPC is off screen, it
 * moves it with Teleport once its own timer and a global timer shared by all NPCs have both run
 * out.
 */
using UnityEngine;

public class NPCBehaviourIdleWander : NPCBehaviour
{
    private Timer teleportCooldown;
    
    public NPCBehaviourIdleWander(NPC _npc)
        : base(_npc)
    {
        this.ThisBehaviourType = NPC.BehaviourType.IdleWander;

        // Integer Random.Range excludes the maximum, so the first wait is 8 to 11, while Teleport
        // later sets 10 to 19.
        teleportCooldown = new Timer(Random.Range(8, 12));
        teleportCooldown.Start(false);
    }

    public override void StartBehaviour()
    {
        base.StartBehaviour();
    }

    public void Teleport()
    {
        if (Manager<MenuManager>.Instance.WorldMapMenu.Enabled)
            return;

        if (Npc.World3D != Manager<GameManager>.Instance.Player.World3D)
            return;

        if (!Manager<AstarManager>.Instance.Added(Npc.World3D.World))
            return;

        // Only an NPC that is already off screen may move, so the player never sees it jump.
        if (!Manager<GameManager>.Instance.CameraSystem.GameCamera.isWorldPointOutsideScreen(Npc.CachedTransform.position))
            return;

        // The offsets are integers from -5 to 4, so the target is a whole tile near the NPC at
        // height y = 0.
        int randomX = Mathf.RoundToInt(Npc.CachedTransform.position.x + Random.Range(-5, 5));
        int randomZ = Mathf.RoundToInt(Npc.CachedTransform.position.z + Random.Range(-5, 5));
        Vector3 position = new Vector3(randomX, 0, randomZ);
        Vector3 camPos = Manager<GameManager>.Instance.CameraSystem.GameCamera.WorldToViewportPoint(position);

        // Rejects targets inside the screen plus a 20% viewport margin; a viewport point of (1.1,
        // 0.5) is still too close.
        if (camPos.x >= -0.2f && camPos.x <= 1.2f && camPos.y >= -0.2f && camPos.y <= 1.2f)
            return;

        bool otherNpcIsNearby = false;
        foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
        {
            if (npc.World3D.World != this.Npc.World3D.World)
                continue;
            // NPCs of the same type, this one included, are skipped, so the spacing check applies
            // only against other types.
            if (npc.npcType == Npc.npcType)
                continue;
            // A squared distance of 30 is about 5.5 units.
            if ((npc.CachedTransform.position - position).sqrMagnitude < 30)
                otherNpcIsNearby = true;
        }
        if (otherNpcIsNearby)
            return;

        // Atan2(dx, dz) gives the yaw measured from +z, so the NPC faces the way it jumped.
        Npc.CachedTransform.eulerAngles = new Vector3(Npc.CachedTransform.eulerAngles.x, Mathf.Atan2(position.x - Npc.CachedTransform.position.x, position.z - Npc.CachedTransform.position.z) * Mathf.Rad2Deg, Npc.CachedTransform.eulerAngles.z);
        Npc.SetTeleport(position);
        teleportCooldown.Limit = Random.Range(10, 20);
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // Both timers are reset on every frame the world map is open, which holds back any
        // teleport until it closes.
        if (Manager<MenuManager>.Instance.WorldMapMenu.Enabled)
        {
            teleportCooldown.Reset();
            Manager<GameManager>.Instance.globalNPCTeleportCooldown.Reset();
        }

        if (Npc.NearPlayer)
        {
            Npc.StartEmotionAnimation("happywave");
            Npc.SetBehaviour(NPC.BehaviourType.IdleHold);
        }
        else if (Npc.OutOfScreen)
        {
            // Both timers restart before Teleport runs, so an attempt that Teleport rejects still
            // costs a full wait.
            if (teleportCooldown.Complete(false) && Manager<GameManager>.Instance.globalNPCTeleportCooldown.Complete(false))
            {
                teleportCooldown.Reset();
                Manager<GameManager>.Instance.globalNPCTeleportCooldown.Reset();
                Teleport();
                Npc.SetBehaviour(NPC.BehaviourType.IdleHold);
            }
        }
        else
            Npc.SetBehaviour(NPC.BehaviourType.Wander);
    }
}
