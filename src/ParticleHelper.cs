using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Turns legacy ParticleEmitter emission on at SpawnTime and off at DeleteTime, counted from Start.
/// </summary>
public class ParticleHelper : MonoBehaviour 
{
	public List<TrailerObject> objectList = new List<TrailerObject>();
	List<TrailerObject> objectListReversed = new List<TrailerObject>();
	
	void Start()
	{
		// create a list of objects that have a delete time
		for(int i = 0; i < objectList.Count; i ++)
		{
			// Entries with DeleteTime zero or less keep emitting once started.
			if (objectList[i].DeleteTime > 0)
			{
				objectListReversed.Add(objectList[i]);
			}
		}
		
		StartCoroutine(EnableParticles());
		StartCoroutine(DisableParticles());
	}
	
	// Sets Emit = true for each emitter on the list according to its timer
	IEnumerator EnableParticles()
	{
		float initTime = Time.time;
		
		// The list is not sorted here, so it must already be ordered by SpawnTime; a later entry
		// never starts before an earlier one.
		while (objectList.IsFilled())
		{
			float elapsed = Time.time - initTime;
			TrailerObject obj = objectList.First();
			// Each MyTransform must have a ParticleEmitter or the assignment below throws.
			ParticleEmitter emitter = obj.MyTransform.GetComponent<ParticleEmitter>();
			
			if (elapsed >= obj.SpawnTime)
			{
				emitter.emit = true;
				
				objectList.RemoveAt(0);
			}
			else
			{
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
	}
	
	// Sets Emit = false for each emitter on the list according to its timer
	IEnumerator DisableParticles()
	{
		float initTime = Time.time;
		
		// This list is also unsorted; entries must be in DeleteTime order.
		while (objectListReversed.IsFilled())
		{
			float elapsed = Time.time - initTime;
			TrailerObject obj = objectListReversed.First();
			ParticleEmitter emitter = obj.MyTransform.GetComponent<ParticleEmitter>();
			
			if (elapsed >= obj.DeleteTime)
			{
				// Disable the obj.
				emitter.emit = false;
				
				objectListReversed.RemoveAt(0);
			}
			else
			{
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
	}
}
