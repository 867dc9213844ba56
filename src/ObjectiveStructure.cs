using UnityEngine;

/// <summary>
/// Base of the objectives that are done when the structure with the objective's ID goes up one stage.
/// </summary>
[System.Serializable]
public abstract class ObjectiveStructure : Objective
{
	/// <summary>
	/// Gets the entity type; always structures.
	/// </summary>
	public override Entity.Types ObjectType
	{
		get { return Entity.Types.Structure; }
	}

	/// <summary>
	/// Fails when the structure is gone, or has reached its last stage without this objective
	/// counting it.
	/// </summary>
	public override bool Failed
	{
		get
		{
			Structure structure = Target;
			return !Complete && (structure == null || structure.LastStage);
		}
	}

	private Structure Target
	{
		get { return Manager<GameManager>.Instance.StructureSystem.Objects.Find(s => s.ID == id); }
	}

	protected override GameObject RequiredPrefab()
	{
		Structure structure = Target;
		return structure != null ? (structure.NextStage != null ? structure.NextStage : structure.CurrentStage).StructureObject : null;
	}
}
