/*
 * Collects the ChildObject of every direct child in Awake and runs two coroutines over sorted
 * lists. One plays "gui_scalewobble" on each child once its spawn time is reached, and the other
 * plays "gui_scalewobblereverse" once its delete time is reached. Both lists are in ascending time
 * order, so each coroutine only checks the head and removes it when due.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnChildren : MonoBehaviour 
{
	public float timeOffset;
	List<ChildObject> objectList = new List<ChildObject>();
	List<ChildObject> objectListReversed = new List<ChildObject>();
	
	void Awake()
	{	
		foreach(Transform tTransform in transform)
		{
			ChildObject tempObject = tTransform.GetComponent<ChildObject>();
			tempObject.MyTransform = tempObject.transform;
			objectList.Add(tempObject);
		}
		
		// create a list of objects thats sorted by delete time
		for(int i = 0; i < objectList.Count; i ++)
		{
			// Only positive delete times are scheduled, so a child with zero or less is never
			// reversed.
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
		// A positive timeOffset delays all events: with offset 2 and spawn time 1, the clip plays
		// 3 seconds after Awake.
		float initTime = Time.time + timeOffset;
		
		while (objectList.IsFilled())
		{
			float elapsed = Time.time - initTime;
			ChildObject obj = objectList.First();
			
			if (elapsed >= obj.SpawnTime)
			{
				// Enable the obj.
				if (obj.IgnoreSpawnTime != true)
				{
					obj.MyTransform.GetComponent<Animation>().Play("gui_scalewobble");
				}
				// Removal happens without yielding, so children due in the same frame all fire
				// together.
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
			ChildObject obj = objectListReversed.First();
			
			if (elapsed >= obj.DeleteTime)
			{
				// Disable the obj.
				obj.MyTransform.GetComponent<Animation>().Play("gui_scalewobblereverse");
				objectListReversed.RemoveAt(0);
			}
			else
			{
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
	}
	
	int SortBySpawnTime(ChildObject a, ChildObject b)
	{
		return a.SpawnTime.CompareTo(b.SpawnTime);
	}
	
	int SortByDeleteTime(ChildObject a, ChildObject b)
	{
		return a.DeleteTime.CompareTo(b.DeleteTime);
	}
}
