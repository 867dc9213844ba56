using UnityEngine;

// This class basically enables or disables a FloaterObject of an NPC based on whether or not that NPC can give away something.
public class TutorialStepPartAlwaysShowFloater : TutorialStepExecutePart
{
    #region properties

    /// <summary>
    /// When this part executes, it sets AlwaysShowFloater to forced on every NPC of npcTargetType.
    /// </summary>
    [SerializeField] private NPC.NPCType npcTargetType = NPC.NPCType.PigFemale;
    [SerializeField] private bool forced = false;

    public NPC.NPCType NpcTargetType
    {
        get { return npcTargetType; }
        set { npcTargetType = value; }
    }

    public bool Forced
    {
        get { return forced; }
        set { forced = value; }
    }

    #endregion

    #region methods
    /// <summary>
    /// All matching NPCs are affected, not only the first. If none exist, nothing happens.
    /// </summary>
    public override void Execute(bool priority)
    {
        foreach (NPC npc in Manager<GameManager>.Instance.NPCs.Values)
        {
            if (npc.npcType == npcTargetType)
            {
                npc.AlwaysShowFloater = forced;
            }
        }
    }
    #endregion
}
