/*
 * Offers an objective to unlock a structure, allowing at most one Unlock objective across the
 * active quests. It builds, describes and saves the objective by structure ID under "StructureID".
 * IsAvailable caches the structures marked unlockable for quests, and CreateObjective picks one of
 * them at random when no data is given.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DynamicObjectiveUnlock : DynamicObjective
{
	//	=================================================
	//	Private
	//	=================================================

    private List<Structure> availableUnlockables;

    //	=================================================
    //	Public
    //	=================================================

    public override bool IsAvailable(NPC.NPCType npcType)
    {
        // Check there is not already an Unlock in an active quest
        if(Manager<QuestManager>.Instance.ActiveQuestTrees.Find(delegate(QuestTree t) { return t.ActiveQuest != null && t.ActiveQuest.CurrentObjectives.Find(delegate(Objective o) { return o.ObjectiveType == Objective.ObjectiveTypes.Unlock; }) != null; }) != null) return false;

		// Fills the cache CreateObjective draws from. Returns false when no structure is
		// unlockable for a quest, and the base IsAvailable is not consulted.
		return (this.availableUnlockables = Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(delegate (Structure s) { return s.IsUnlockableForQuest; })).IsFilled();
    }

    protected override bool IsSpecificAvailable(Hashtable data)
    {
		// A wider set than IsAvailable uses: structures with a GameEvent are also accepted when
		// matching a given "StructureID".
		this.availableUnlockables = Manager<GameManager>.Instance.StructureSystem.Objects.FindAll(delegate (Structure s) { return s.IsUnlockableForQuest || s.GameEvent != null; });

        return this.availableUnlockables.IsFilled() && this.availableUnlockables.Find(delegate(Structure u) { return u.ID == data.Get("StructureID"); }) != null;
    }

    #region Create

    public override Objective CreateObjective(Hashtable data = null)
    {
        this.objective = base.CreateObjective(data);
        // The random pick needs availableUnlockables to have been filled by IsAvailable.
        this.objective.ID = data != null ? data.Get("StructureID") : this.availableUnlockables.RandomEntry().ID;
     
		return this.objective;
    }

	#endregion

	#region Data

    public override string TargetID()
    {
        Structure structure = Manager<GameManager>.Instance.StructureSystem.Objects.Find(delegate(Structure o) { return o.ID == this.objective.ID; });
        // Describes the next stage if there is one, otherwise the current stage. Returns an empty
        // string when no structure has the ID.
        return structure != null ? structure.LocalizedShortDescription(structure.NextStage != null ? structure.NextStage : structure.CurrentStage) : string.Empty;
	}

    public override Hashtable GetData()
    {
        this.saveData.Set("StructureID", this.objective.ID);

        return base.GetData();
    }

    #endregion
}
