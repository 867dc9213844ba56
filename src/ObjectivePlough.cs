using UnityEngine;

/// <summary>
/// Plough objective: counts farm tiles ploughed; it has no target.
/// </summary>
[System.Serializable]
public class ObjectivePlough : Objective
{
	protected override bool IsMatch(Entity entity)
	{
		return true;
	}
}
