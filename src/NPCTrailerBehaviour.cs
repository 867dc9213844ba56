using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives one scripted character: a coroutine plays the timed animations in play-time order, while
/// Update walks the character through the path nodes whenever playRoutine is true.
/// </summary>
public class NPCTrailerBehaviour : MonoBehaviour
{
	/// <summary>
	/// Mirrors Time.time every frame, so TimeToPlay and timeToStartRoutine are measured from scene
	/// start, not from when this component starts.
	/// </summary>
	public float elapsed;
	
	// Edit Per Character
	public float walkingSpeed = 1.25f;
	public float timeToStartRoutine;
	public bool equipedBig;
	public bool loadEmotionHeads;
	public bool ignoreAnimations;
	public bool usePathNodes;
	public GameObject pathNodeHolder;
	public List<TimedAnimation> animationList = new List<TimedAnimation>();
	
	//Hide In Inspector
	List<Transform> pathNodes = new List<Transform>();
	Transform myTransform;
	Transform walkTarget;
	CharacterController charController;
	float distanceToTarget;
	bool playRoutine;
	float runningSpeed = 2.0f;
	float rotationSpeed = 5.0f;
	float targetThreshold = 0.2f;
	float animCrossfadeSpeed = 0.5f;
	
	bool isRunning;
	
	// Facial Animation System
	GameObject currentHead;
	public enum FacialAnimations { neutral, angry, excited, raging, sad, sleepy }
	FacialAnimations currentEmotion;
	Dictionary<FacialAnimations, GameObject> faceObjects = new Dictionary<FacialAnimations, GameObject>();
	
	/// <summary>
	/// Keys are animation clip names; an AnimationType whose name is missing here, such as opendoor
	/// or run, keeps the current head.
	/// </summary>
	Dictionary<string, FacialAnimations> animationEmotions = new Dictionary<string, FacialAnimations>()
	{
		{ "angry", FacialAnimations.angry },
		{ "angrystomp", FacialAnimations.raging },
		{ "idle", FacialAnimations.neutral },
		{ "curious", FacialAnimations.neutral },
		{ "happy", FacialAnimations.neutral },
		{ "happyclap", FacialAnimations.excited },
		{ "happywave", FacialAnimations.excited },
		{ "sad", FacialAnimations.sad },
		{ "scared", FacialAnimations.sad },
		{ "sleepy", FacialAnimations.sleepy },
		{ "stubborn", FacialAnimations.angry },
		{ "wave", FacialAnimations.neutral },
		{ "talk", FacialAnimations.neutral }
	};
	
	//End Facial Animation System
	
	// Rotate towards point system
	TimedAnimation tAni;
	bool rotating;
	Vector3 lookAtTarget = Vector3.zero;
		
	void Start()
	{
		myTransform = transform;
		charController = gameObject.GetComponent<CharacterController>();
		
		if (loadEmotionHeads)
		{
			//Create Emotion Dictionary
			foreach (FacialAnimations anim in System.Enum.GetValues(typeof(FacialAnimations)))
			{
				// Expects one child named head_<emotion> under the head bone for every
				// FacialAnimations value; a missing child makes FindChild return null and
				// .gameObject throws.
				faceObjects.Add(anim, transform.FindChild(string.Format("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/head_{0}", anim.ToString().ToLower())).gameObject);
			}
			
			//Set the current head to happy
			currentHead = faceObjects[animationEmotions["happy"]].gameObject;
		}
		
		if (usePathNodes == true)
		{
			//Add path nodes to the list
			foreach (Transform tempTransform in pathNodeHolder.transform)
			{
				pathNodes.Add(tempTransform);
			}

			// Requires pathNodeHolder to have at least one child, otherwise there is no first walk
			// target.
			walkTarget = pathNodes.First();
		}
		
		// A default entry keeps the coroutine loop running at least once, so a character with no
		// timed animations still reaches playRoutine = true.
		if (animationList.IsEmpty())
		{
			animationList.Add(new TimedAnimation());
		}
		
		// The coroutine only ever inspects the first entry, so the list must be in ascending
		// TimeToPlay order.
		animationList.Sort(SortByPlayTime);
		
		StartCoroutine(TrailerRoutine());
	}
	
	void Update()
	{
		elapsed = Time.time;
		
		// Check if we're rotating towards a look target
		if (rotating == true)
		{
			// Runs every frame for the one second BeginRotation holds the flag, turning the
			// character toward a fixed world point.
			RotateTowardsPoint(lookAtTarget, rotationSpeed);
		}
		
		// If we've exhausted our nodes and our animations then end the routine
		if (pathNodes.IsEmpty() && animationList.IsEmpty() && playRoutine == true)
		{
			playRoutine = false;
			if (ignoreAnimations != true)
			{
				myTransform.GetComponent<Animation>().CrossFade("idle", animCrossfadeSpeed);
			}
			Debug.Log(myTransform.name + " done with routine");
		}
		
		// Characters without path nodes stop here; for them only the coroutine moves or animates
		// anything.
		if (usePathNodes == false)
			return;
		
		// If we've run out of nodes and animations, go idle
		if (pathNodes.IsEmpty() && animationList.IsEmpty())
		{
			playRoutine = false;
			if (ignoreAnimations != true)
			{
				myTransform.GetComponent<Animation>().CrossFade("idle", animCrossfadeSpeed);
			}
		}
		
		// playRoutine is false while a non-running timed animation is playing, which freezes
		// walking for its duration.
		if (playRoutine == false)
			return;
		
		
		// walk to each node in the list
		distanceToTarget = Vector3.Distance(myTransform.position, walkTarget.position);
		Debug.DrawLine(myTransform.position, walkTarget.position, Color.red);
		
		// Once the last node is removed, walkTarget keeps pointing at it, but nothing moves
		// because this check fails.
		if (pathNodes.IsFilled())
		{
			if (ignoreAnimations != true)
			{
				// Handle animations
				if (myTransform.GetComponent<Animation>().IsPlaying("walk") == false && isRunning != true)
				{
					// Play Walking or Running Anim
					if (equipedBig)
					{
						myTransform.GetComponent<Animation>().CrossFade("walk_equippedBig", animCrossfadeSpeed);
					}
					else
					{
						myTransform.GetComponent<Animation>().CrossFade("walk", animCrossfadeSpeed);
					}
				}
				else if (isRunning == true)
				{
					//Play running animation
					myTransform.GetComponent<Animation>().CrossFade("run", animCrossfadeSpeed);
				}
			}
			
			// Handle Movement and Rotation
			if (distanceToTarget > targetThreshold)
			{
				// If we're still moving, continue towards the target
				if (isRunning == true)
				{
					// Running
					charController.SimpleMove(myTransform.forward * runningSpeed);
				}
				else
				{
					// Walking
					charController.SimpleMove(myTransform.forward * walkingSpeed);
				}
				// Movement always follows the current facing, so the character walks in a curve
				// while turning toward the node.
				RotateTowardsPoint(walkTarget.position, rotationSpeed);
			}
			else
			{
				// Else, remove current node and set the target to the next node
				HandlePathNode();
			}
		}
	}
	
	/// <summary>
	/// Processes timed animations one at a time in list order; each one blocks the loop until its
	/// clip length or IdleLength has passed.
	/// </summary>
	IEnumerator TrailerRoutine()
	{	
		// Loop while we still have animations in the list
		while (animationList.IsFilled())
		{

			if (elapsed >= timeToStartRoutine)
			{
				playRoutine = true;
			}
			
			// Get First Animation In List
			tAni = animationList.First();
			
			// Check if it is time to start the animation
			if (elapsed >= tAni.TimeToPlay)
			{
				// Lookat and play animation
				if (tAni.Run)
				{
					// A Run entry keeps the character walking (running) during the gesture; any
					// other entry pauses walking until it finishes.
					isRunning = tAni.Run;
					playRoutine = true;
				}
				else
				{
					isRunning = tAni.Run;
					playRoutine = false;
				}
				
				if (tAni.ScaleToZero)
				{
					myTransform.localScale = Vector3.zero;
				}
				
				// Vector3.zero means "not set", so the world origin cannot be used as a look
				// target or teleport position.
				if (tAni.LookAtTarget != Vector3.zero)
				{
					StartCoroutine(BeginRotation(tAni.LookAtTarget));
				}
				
				if (tAni.TeleportPosition != Vector3.zero)
				{
					myTransform.position = tAni.TeleportPosition;
				}
				
				// Play Animation and Switch Emotion Head
				if (ignoreAnimations != true)
				{
					myTransform.GetComponent<Animation>().CrossFade(tAni.AnimationToPlay.ToString());
					SwitchEmotionHead(tAni.AnimationToPlay.ToString());
					
					if (tAni.EquipedObject != null)
					{
						tAni.EquipedObject.GetComponent<Animation>().CrossFade(tAni.AnimationToPlay.ToString());
					}
				}
				
				// Play door animation sequence
				if (tAni.TargetDoor != null && tAni.AnimationToPlay == TimedAnimation.AnimationType.opendoor)
				{
					// Door objects must carry an Animation with a clip named openclosefront.
					tAni.TargetDoor.GetComponent<Animation>().Play("openclosefront");
				}
				
				// Wait for animation to finish
				if (tAni.AnimationToPlay == TimedAnimation.AnimationType.idle ||
				    tAni.AnimationToPlay == TimedAnimation.AnimationType.idledepressive ||
					tAni.AnimationToPlay == TimedAnimation.AnimationType.run ||
					tAni.AnimationToPlay == TimedAnimation.AnimationType.talk ||
					tAni.AnimationToPlay == TimedAnimation.AnimationType.sitonchair ||
					tAni.AnimationToPlay == TimedAnimation.AnimationType.fishingidle ||
					tAni.AnimationToPlay == TimedAnimation.AnimationType.fishbiteidle ||
					tAni.AnimationToPlay == TimedAnimation.AnimationType.fishbitetoreelin
					)
				{
					// If we're playing idle, wait for the IdleLength time
					yield return new WaitForSeconds(tAni.IdleLength);
				}
				else
				{
					// The clip name equals the enum name, so every non-idle AnimationType needs a
					// matching clip on this character or the indexer returns null.
					yield return new WaitForSeconds(myTransform.GetComponent<Animation>()[tAni.AnimationToPlay.ToString()].length);
				}

				// Switch to happy emotion head
				SwitchEmotionHead("happy");
				
				// Remove the first Animation
				animationList.RemoveAt(0);
				playRoutine = true;
			}
			
			// Polls about once per frame until the next entry's TimeToPlay is reached.
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		// If we have no animations remaining and we've finished playing, go idle
		if (animationList.IsEmpty() && playRoutine == false && ignoreAnimations != true)
		{
			
			myTransform.GetComponent<Animation>().CrossFade("idle", animCrossfadeSpeed);
		}
	}
	
	/// <summary>
	/// An argument that is not a key of animationEmotions keeps the current head; with
	/// loadEmotionHeads off this does nothing.
	/// </summary>
	void SwitchEmotionHead(string emotionToDisplay)
	{
		if (loadEmotionHeads && animationEmotions.ContainsKey(emotionToDisplay))
		{
			// Disable current head, Enable the next head
			currentEmotion = animationEmotions[emotionToDisplay];
			currentHead.SetActive(false);
			currentHead = faceObjects[currentEmotion].gameObject;
			currentHead.SetActive(true);
		}
	}
	
	/// <summary>
	/// Keeps rotation on for a fixed 1 second; at rotationSpeed 5 the remaining angle shrinks each
	/// frame, so the turn is only mostly finished by then.
	/// </summary>
	IEnumerator BeginRotation(Vector3 _t)
	{
		rotating = true;
		lookAtTarget = _t;
		
		// Wait 1 second for rotation to finish
		yield return new WaitForSeconds(1.0f);
		
		rotating = false;
		lookAtTarget = Vector3.zero;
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
		// Atan2(x, z) gives the yaw from world +Z toward +X, matching Unity's Y rotation; for
		// example a target at (1, 0, 1) gives 45 degrees.
		float targetAngle = rotationOffset + (Mathf.Atan2(vectorToTarget.x, vectorToTarget.z) * Mathf.Rad2Deg);
		
		//Using world axis is best as it will allow this code to rotate with any type of game (FPS, TPS, TD, etc)
		myTransform.Rotate(0, (Mathf.DeltaAngle(myTransform.eulerAngles.y, targetAngle) * rotationSpeed) * Time.deltaTime, 0, Space.World);
	}
	
	/// <summary>
	/// Ascending by TimeToPlay. List.Sort is not stable, so entries with equal times may play in
	/// either order.
	/// </summary>
	int SortByPlayTime(TimedAnimation a, TimedAnimation b)
	{
		return a.TimeToPlay.CompareTo(b.TimeToPlay);
	}
}
