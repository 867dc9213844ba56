using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scripted player: after timeToStartWalking it opens the first door, follows the path nodes, and
/// opens the end door at the node named locator_17.
/// </summary>
public class PlayerTrailerBehaviour : MonoBehaviour 
{
	[SerializeField]
	float elapsed;
	
	// Edit Per Character
	List<Transform> pathNodes = new List<Transform>();
	public float timeToStartWalking = 10.0f;
	
	public GameObject pathNodeHolder;
	public GameObject doorAtStart;
	public GameObject doorAtEnd;
	
	public List<TimedAnimation> animationList = new List<TimedAnimation>();
	
	//Hide In Inspector
	Transform myTransform;
	Transform walkTarget;
	CharacterController charController;
	float distanceToTarget;
	bool beginRoutine;
	float walkingSpeed = 1.25f;
	float rotationSpeed = 5.0f;
	float targetThreshold = 0.2f;
	
	TimedAnimation tAni;
	bool openedFirstDoor;
	bool openedSecondDoor;
	
	void Start() 
	{	
		myTransform = transform;
		charController = gameObject.GetComponent<CharacterController>();
		
		//Add path nodes to the list
		foreach (Transform tempTransform in pathNodeHolder.transform)
		{
			pathNodes.Add(tempTransform);
		}
		
		// pathNodeHolder must have at least one child.
		walkTarget = pathNodes.First();
		
		//Sort the animation list by the play times
		animationList.Sort(SortByPlayTime);
		
		StartCoroutine(TrailerRoutine());
	}
	
	void Update()
	{
		// If we've exhausted our nodes then end the routine
		if (pathNodes.IsEmpty() == true)
		{
			beginRoutine = false;
			// Repeats every frame after the last node, which restarts the idle crossfade each
			// time.
			myTransform.GetComponent<Animation>().CrossFade("idle");
		}
		
		if (beginRoutine == false)
			return;
		
		distanceToTarget = Vector3.Distance(myTransform.position, walkTarget.position);
		Debug.DrawLine(myTransform.position, walkTarget.position, Color.red);
		
		if (pathNodes.IsFilled())
		{
			if (myTransform.GetComponent<Animation>().IsPlaying("walk") == false)
			{
				// Animate
				myTransform.GetComponent<Animation>().CrossFade("walk");	
			}
			
			// walk to each node in the list
			if (distanceToTarget > targetThreshold)
			{
				// If we're still moving, continue towards the target
				charController.SimpleMove(myTransform.forward * walkingSpeed);
				RotateTowardsPoint(walkTarget.position, rotationSpeed);
			}
			else
			{
				// The walk halts at locator_17 so the coroutine can play the door opening before
				// HandlePathNode moves past it.
				if (walkTarget.name == "locator_17" && Vector3.Distance(myTransform.position, walkTarget.position) < targetThreshold)
				{
					//Animate
					beginRoutine = false;
					myTransform.GetComponent<Animation>().CrossFade("idle");
				}
				else
				{
					// Else, remove current node and set the target to the next node
					HandlePathNode();
				}
			}
		}
	}
	
	IEnumerator TrailerRoutine()
	{	
		// Wait until the timeToStartWalking is reached
		float initTime = Time.time;
		yield return new WaitForSeconds(timeToStartWalking);
		
		// Measured after the initial wait and refreshed on each pass of the loop.
		elapsed = Time.time - initTime;
		
		// Loop while the start time has been reached
		while (elapsed >= timeToStartWalking)
		{
			elapsed = Time.time - initTime;
			
			// Check if it is time to start the first animation in the list
			if (animationList.Count > 0 && elapsed >= animationList.First().TimeToPlay)
			{
				// Get First Animation In List
				tAni = animationList.First();
				
				beginRoutine = false;
				
				// Lookat and play animation
				if (tAni.LookAtTarget != Vector3.zero)
				{
					myTransform.LookAt(tAni.LookAtTarget);
				}
				
				myTransform.GetComponent<Animation>().CrossFade(tAni.AnimationToPlay.ToString());
				
				// Wait till it finishes
				yield return new WaitForSeconds(myTransform.GetComponent<Animation>()[tAni.AnimationToPlay.ToString()].length);
				
				// Remove the first Animation
				animationList.RemoveAt(0);
				beginRoutine = true;
			}
			
			if (!openedFirstDoor)
			{
				// Open the door
				doorAtStart.GetComponent<Animation>().CrossFade("openclosefront");
				openedFirstDoor = true;
			}
			
			// Uses the opendoor clip length as the polling interval, so this loop re-checks only
			// that often.
			yield return new WaitForSeconds(myTransform.GetComponent<Animation>()["opendoor"].length);
			beginRoutine = true;
			
			if (walkTarget.name == "locator_17" && Vector3.Distance(myTransform.position, walkTarget.position) < targetThreshold)
			{
				beginRoutine = false;
				
				if (!openedSecondDoor)
				{
					// Open the door
					doorAtEnd.GetComponent<Animation>().Play("openclosefront");
					myTransform.GetComponent<Animation>().CrossFade("opendoor");
					openedSecondDoor = true;
				}

				yield return new WaitForSeconds(myTransform.GetComponent<Animation>()["opendoor"].length);
				
				HandlePathNode();
				beginRoutine = true;
			}
		}
	}
	
	void HandlePathNode()
	{
		// Remove the first node
		pathNodes.RemoveAt(0);
		
		if (pathNodes.IsFilled())
		{
			// Set new path node
			walkTarget = pathNodes.First();
		}
	}
	
	// Move to Cosmetic Kit
	public virtual void RotateTowardsPoint(Vector3 lookAt, float rotationSpeed, float rotationOffset = 0 ) 
	{
		Vector3 vectorToTarget = lookAt - myTransform.position;
		float targetAngle = rotationOffset + (Mathf.Atan2(vectorToTarget.x, vectorToTarget.z) * Mathf.Rad2Deg);
		
		//Using world axis is best as it will allow this code to rotate with any type of game (FPS, TPS, TD, etc)
		myTransform.Rotate(0, (Mathf.DeltaAngle(myTransform.eulerAngles.y, targetAngle) * rotationSpeed) * Time.deltaTime, 0, Space.World);
	}
	
	int SortByPlayTime(TimedAnimation a, TimedAnimation b)
	{
		return a.TimeToPlay.CompareTo(b.TimeToPlay);
	}
}
