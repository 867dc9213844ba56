/*
 * Serializable inspector entry for one scheduled step of a trailer character: the clip to play,
 * when to play it, how long to idle, and optional look-at, teleport, door, shrink and
 * equipped-object extras, all exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class TimedAnimation
{
	[SerializeField]
	AnimationType animationToPlay;
	
	[SerializeField]
	bool run;
	
	[SerializeField]
	float timeToPlay;
	
	[SerializeField]
	float idleLength;
	
	/// <summary>
	/// The trailer behaviours treat Vector3.zero as unset, so the world origin cannot be used as a
	/// look-at target or teleport position.
	/// </summary>
	[SerializeField]
	Vector3 lookAtTarget = Vector3.zero;
	
	[SerializeField]
	Vector3 teleportPosition = Vector3.zero;
	
	[SerializeField]
	Transform targetDoor;
	
	[SerializeField]
	bool scaleToZero;
	
	[SerializeField]
	GameObject equipedObject;
	
	/// <summary>
	/// Each value's name, via ToString, is used directly as an Animation clip name, so renaming a
	/// value changes which clip is looked up.
	/// </summary>
	public enum AnimationType 
	{ 
		idle,
		happywave,
		happyclap,
		happy,
		opendoor,
		angrystomp,
		idledepressive,
		placeitem,
		newclothing1,
		newclothing2,
		newclothing3,
		newhat,
		newshoe1,
		run,
		fullstop,
		scared,
		chuckle,
		exclamation,
		pointinglaughing,
		sitonchair,
		dusting,
		talk,
		stubborn,
		idletopresentitem,
		newlevel,
		idletofish,
		fishingidle,
		fishbitetoreelin,
		fishbiteidle,
		swingpickaxe,
		pickupitem,
		pourwater
		
	}
	
	public AnimationType AnimationToPlay
	{
		get { return animationToPlay; }
	}
	
	public bool Run
	{
		get { return run; }
	}
	
	public float TimeToPlay
	{
		get { return timeToPlay; }
	}
	
	public float IdleLength
	{
		get { return idleLength; }
	}
	
	public Vector3 LookAtTarget
	{
		get { return lookAtTarget; }
	}
	
	public Vector3 TeleportPosition
	{
		get { return teleportPosition; }
	}
	
	public Transform TargetDoor
	{
		get { return targetDoor; }
	}
	
	public bool ScaleToZero
	{
		get { return scaleToZero; }
	}
	
	public GameObject EquipedObject
	{
		get { return equipedObject; }
	}
}
