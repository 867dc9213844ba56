/*
 * Uses the same scheduling as SpawnChildren, but the entries are TrailerObject records set in the
 * inspector, each naming its own Transform, and the coroutines start in Start rather than Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnObjects : MonoBehaviour 
{
	public float timeOffset;
	/// <summary>
	/// Entries are removed as they spawn, so this public list is empty once every spawn time has
	/// passed.
	/// </summary>
	public List<TrailerObject> objectList = new List<TrailerObject>();
	List<TrailerObject> objectListReversed = new List<TrailerObject>();

	void Start()
	{
		// create a list of objects thats sorted by delete time
		for(int i = 0; i < objectList.Count; i ++)
		{
			// The reversed list shares the same entries, and only those with a positive delete
			// time are added.
			if (objectList[i].DeleteTime > 0)
			{
				objectListReversed.Add(objectList[i]);
			}
		}
		
		objectList.Sort(SortBySpawnTime);
		objectListReversed.Sort(SortByDeleteTime);

		StartCoroutine(SpawnCoroutine());
		StartCoroutine(ReverseCoroutine());
	}
	
	IEnumerator SpawnCoroutine()
	{
		// Times are measured from when Start ran plus timeOffset: with offset 0.5 and spawn time
		// 2, the entry fires 2.5 seconds later.
		float initTime = Time.time + timeOffset;
		
		while (objectList.IsFilled())
		{
			float elapsed = Time.time - initTime;
			TrailerObject obj = objectList.First();
			
			if (elapsed >= obj.SpawnTime)
			{
				// Enable the obj.
				if (obj.IgnoreSpawnTime != true)
					obj.MyTransform.GetComponent<Animation>()
						.Play("gui_scalewobble");

				// An entry flagged IgnoreSpawnTime is still dropped here but gets no clip.
				objectList.RemoveAt(0);
			}
			else
			{
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
	}
	
	IEnumerator ReverseCoroutine()
	{
		float initTime = Time.time + timeOffset;
		
		while (objectListReversed.IsFilled())
		{
			float elapsed = Time.time - initTime;
			TrailerObject obj = objectListReversed.First();
			
			if (elapsed >= obj.DeleteTime)
			{
				// Disable the obj.
				obj.MyTransform.GetComponent<Animation>()
					.Play("gui_scalewobblereverse");

				objectListReversed.RemoveAt(0);
			}
			else
			{
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
	}

	int SortBySpawnTime(TrailerObject a, TrailerObject b)
	{
		return a.SpawnTime.CompareTo(b.SpawnTime);
	}
	
	int SortByDeleteTime(TrailerObject a, TrailerObject b)
	{
		return a.DeleteTime.CompareTo(b.DeleteTime);
	}
}
/// <summary>
/// Serializable inspector record. Unlike ChildObject, its Transform is serialized rather than set
/// at runtime, and all four values are read-only from code.
/// </summary>
[System.Serializable]
public class TrailerObject
{
	[SerializeField] bool ignoreSpawnTime;
	[SerializeField] float spawnTime;
	[SerializeField] float deleteTime;
	[SerializeField] Transform myTransform;
	
	public bool IgnoreSpawnTime
	{
		get { return ignoreSpawnTime; }
	}
	
	public float SpawnTime
	{
		get { return spawnTime; }
	}
	
	public float DeleteTime
	{
		get { return deleteTime; }
	}
	
	public Transform MyTransform
	{
		get { return myTransform; }
	}
}
