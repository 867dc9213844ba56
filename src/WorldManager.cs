using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the object map of every world (the objects, structures, entities, items, plants and NPCs
/// placed in it) and builds them: the exterior and all NPCs at the start, an interior when the
/// player first enters it. A new game also places each map's starting entities, items and plants.
/// </summary>
public class WorldManager : Manager<WorldManager>
{
	[SerializeField]
	private List<ObjectMap> objectMaps = new List<ObjectMap>();

	/// <summary>
	/// The object map of every world, one per World3D.Worlds value.
	/// </summary>
	public List<ObjectMap> ObjectMaps
	{
		get
		{
			foreach (World3D.Worlds world in System.Enum.GetValues(typeof(World3D.Worlds)))
			{
				if (objectMaps.Find(m => m.World == world) == null)
				{
					objectMaps.Add(new ObjectMap(world));
				}
			}
			return objectMaps;
		}
	}

	public ObjectMap GetObjectMap(World3D.Worlds world)
	{
		return ObjectMaps.Find(m => m.World == world);
	}

	/// <summary>
	/// Builds the exterior's objects and places the NPCs of every world.
	/// </summary>
	public void Build()
	{
		GetObjectMap(World3D.Worlds.World).Build();

		foreach (ObjectMap objectMap in ObjectMaps)
		{
			objectMap.BuildNPCs();
		}
	}

	/// <summary>
	/// Makes a world ready to enter: its objects are built on the first visit, and with
	/// hideOtherInteriors entering an interior switches off the object holders of the other
	/// interiors. Going out keeps the interior left on: its door still runs the way out.
	/// </summary>
	public void BuildWorld(World3D.Worlds world, bool buildObjects, bool hideOtherInteriors)
	{
		if (buildObjects)
		{
			GetObjectMap(world).Build();
		}

		if (hideOtherInteriors && world != World3D.Worlds.World)
		{
			foreach (World3D.Worlds other in System.Enum.GetValues(typeof(World3D.Worlds)))
			{
				World3D world3D = Manager<GameManager>.Instance.WorldSystem.FindWorld3D(other);
				if (other != World3D.Worlds.World && world3D != null)
				{
					world3D.ObjectHolder.gameObject.SetActive(other == world);
				}
			}
		}
	}

	/// <summary>
	/// Places the starting entities, items and plants of every world.
	/// </summary>
	public override void NewGame()
	{
		base.NewGame();

		foreach (ObjectMap objectMap in ObjectMaps)
		{
			objectMap.NewGame();
		}
	}
}
