/*
 * Tutorial step part that creates items or plants on given tiles when executed. Three parallel
 * lists hold the ID, tile position and spawn type for each entry, and the add and remove helpers
 * change all three together. ExecuteSpawnItems is public, so the spawn can also run without the
 * base step logic that Execute adds after it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialStepPartSpawnItems : TutorialStepExecutePart
{
	public enum SpawnType
	{
		Plant,
		Item
	}

	[SerializeField]
	private List<string> itemsToSpawn = new List<string>();

	[SerializeField]
	private List<Vector2> spawnPositions = new List<Vector2>();

	[SerializeField]
	private List<TutorialStepPartSpawnItems.SpawnType> spawnTypes = new List<TutorialStepPartSpawnItems.SpawnType>();

	public List<string> ItemsToSpawn
	{
		get { return this.itemsToSpawn; }
		set { this.itemsToSpawn = value; }
	}

	public List<Vector2> SpawnPositions
	{
		get { return this.spawnPositions; }
		set { this.spawnPositions = value; }
	}

	public List<TutorialStepPartSpawnItems.SpawnType> SpawnTypes
	{
		get { return this.spawnTypes; }
		set { this.spawnTypes = value; }
	}

	public void AddItemToSpawn(string itemID)
	{
		this.itemsToSpawn.Add(itemID);
		// New entries start as an Item at tile (0, 0).
		this.spawnPositions.Add(new Vector2());
		this.spawnTypes.Add(TutorialStepPartSpawnItems.SpawnType.Item);
	}

	public void RemoveItemToSpawn(string itemID)
	{
		// Only the first entry with this ID is removed; if the ID is absent, IndexOf gives -1 and
		// RemoveAt throws.
		int index = this.itemsToSpawn.IndexOf(itemID);
		this.itemsToSpawn.RemoveAt(index);
		this.spawnPositions.RemoveAt(index);
		this.spawnTypes.RemoveAt(index);
	}

	public override void Execute(bool priority)
	{
		ExecuteSpawnItems();
		base.Execute(priority);
	}

	public void ExecuteSpawnItems()
	{
		for (int i = 0; i < this.itemsToSpawn.Count; i++)
		{
			string id = this.itemsToSpawn[i];
			TutorialStepPartSpawnItems.SpawnType spawnType = this.spawnTypes[i];
			if (spawnType != TutorialStepPartSpawnItems.SpawnType.Item)
			{
				if (spawnType == TutorialStepPartSpawnItems.SpawnType.Plant)
				{
					// Positions are truncated to ints, so (2.9, 4.1) spawns on tile (2, 4).
					Manager<GameManager>.Instance.PlantSystem.CreatePlant(id, (int)this.spawnPositions[i].x, (int)this.spawnPositions[i].y, 0, false, 2);
				}
			}
			else
			{
				Manager<GameManager>.Instance.ItemSystem.CreateItem(id, (int)this.spawnPositions[i].x, (int)this.spawnPositions[i].y, 0, false, false);
			}
		}
	}
}
