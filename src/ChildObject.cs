/*
 * Per-child timing data that SpawnChildren reads: it assigns MyTransform and plays clips at
 * SpawnTime and DeleteTime. On Start, an object with a positive spawn time is shrunk to zero
 * scale, and an Animation component holding the scale-wobble clip is added if none exists.
 */
using UnityEngine;

[System.Serializable]
public class ChildObject : MonoBehaviour
{
	[SerializeField]
	bool ignoreSpawnTime;

	[SerializeField]
	float spawnTime;
	
	[SerializeField]
	float deleteTime;

	Transform myTransform;
	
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
		set { myTransform = value; }
	}
	
	void Start()
	{
		if(spawnTime > 0)
		{
			transform.localScale = new Vector3(0,0,0);
		}
		
		// An Animation component that already exists is kept as it is, and no clip is added to it.
		if (!gameObject.GetComponent<Animation>())
		{
			gameObject.AddComponent<Animation>();
			GetComponent<Animation>().playAutomatically = false;
			
			AnimationClip tempAni = Resources.Load("Animations/GUI/gui_scalewobble") as AnimationClip;
			GetComponent<Animation>().AddClip(tempAni, "gui_scalewobble");
		}
	}
}
