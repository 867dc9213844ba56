/*
 * Walks an NPC to a nearby tile. StartBehaviour picks a destination and starts navigation, and
 * UpdateBehaviour switches to IdleHold on arrival or near the player, and to IdleWander once the
 * NPC leaves the screen.
 */
using UnityEngine;

public class NPCBehaviourWander : NPCBehaviour
{
    private Vector3 destination;
    
    public NPCBehaviourWander(NPC _npc)
        : base(_npc)
    {
        this.ThisBehaviourType = NPC.BehaviourType.Wander;
    }

    public override void StartBehaviour()
    {
        base.StartBehaviour();

        SearchForValidDestination();
    }

    private void SearchForValidDestination()
    {
        destination = Vector3.zero;
        // Vector3.zero marks a rejected candidate, so this loop retries until FindDestination
        // accepts one.
        while (destination == Vector3.zero)
        {
            destination = FindDestination();
        }
        Npc.SetNavigating(destination);
    }

    private Vector3 FindDestination()
    {
        Vector3 newPos = new Vector3(Mathf.Round(Npc.CachedTransform.position.x + Random.Range(-5, 5)), 0.5f, Mathf.Round(Npc.CachedTransform.position.z + Random.Range(-5, 5)));
        // Rejects targets closer than 2 units (squared distance 4) and tiles "Teleport" refuses.
        if ((Npc.CachedTransform.position - newPos).sqrMagnitude < 4 || !GridData.CheckLocation("Teleport", Npc.WorldLayer, (int)newPos.x, (int)newPos.z, false))
            return Vector3.zero;
        return newPos;
    }

    public override void UpdateBehaviour()
    {
        base.UpdateBehaviour();

        // This does not return, so the screen checks below still run and may call SetBehaviour
        // again in the same frame.
        if (Npc.HandlePath.ReachedTarget)
            Npc.SetBehaviour(NPC.BehaviourType.IdleHold);

        if (!Npc.OutOfScreen)
        {
            if (Npc.NearPlayer)
            {
                Npc.SetBehaviour(NPC.BehaviourType.IdleHold);
                // Random.Range(0, 3) yields 0, 1 or 2, so the wave plays about one time in three.
                if (Random.Range(0, 3) == 0)
                    Npc.StartEmotionAnimation("happywave");
            }
        }
        else
            Npc.SetBehaviour(NPC.BehaviourType.IdleWander);
    }
}
