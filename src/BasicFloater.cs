using UnityEngine;

/// <summary>
/// Plain icon floater (a clock over a building, a water drop over a plant): its "Object" child
/// shows the floater mesh named by its id (FloaterObjects.FloaterMeshes, Models/UI/Floaters).
/// </summary>
public class BasicFloater : FloaterObject
{
	private MeshFilter cachedMeshFilter;

	public override void InitializeBase()
	{
		base.InitializeBase();

		if (!cachedTransforms.ContainsKey("Object"))
		{
			Transform objectTransform = CachedTransform.FindChild("Object");
			cachedTransforms.Add("Object", objectTransform != null ? objectTransform : CachedTransform);
		}

		cachedMeshFilter = cachedTransforms["Object"].GetComponent<MeshFilter>();
	}

	/// <summary>
	/// Shows the mesh registered under the upper-cased id; an unknown id shows nothing.
	/// </summary>
	public void UpdateMesh(string meshId)
	{
		if (cachedMeshFilter == null)
		{
			return;
		}

		Mesh mesh;
		Manager<MenuManager>.Instance.FloaterObjects.FloaterMeshes.TryGetValue(meshId.ToUpper(), out mesh);
		cachedMeshFilter.sharedMesh = mesh;
	}
}
