/* @description
 * A global class to handle and play animations of our objects!
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled helper that moves a target GameObject under itself and plays a legacy Animation clip on
/// its own Animation component. FixedUpdate drives timing, optionally through a queue of clips. At
/// the end, StopAnimation carries out the mode's finishing work, and ResetObject returns the
/// instance to GameResources.AnimationPool inactive.
/// </summary>
public class AnimateObject : MonoBehaviour 
{
	/* @enumerations */
	public enum AnimationMode
	{
		None,
		DestroyAnimation,
		DisableEntity,
		DestroyPlant,
		DestroyItem,
		EvolvePlant,
		DisableItem,
		UpgradeStructureStart,
		UpgradeStructureComplete
	}
	/* @end enumerations */
	
	/* @region Variables */
	// Animation.
	private List<string> animations = new List<string>();
	/// <summary>
	/// Name of the clip given to Init; EnableAnimation and UpdateAnimation skip playback while it
	/// is empty, and ResetObject empties it.
	/// </summary>
	private string objectAnimation = string.Empty;

	// Animation mode.
	private AnimationMode mode = AnimationMode.None;
	/// <summary>
	/// Time.time at Init and at each queued clip switch; elapsed is measured from it.
	/// </summary>
	private float initTime;
	/// <summary>
	/// For the first clip this is clip length plus enableAfter (1.2 s clip, 0.5 s delay gives 1.7
	/// s); later queued clips use their length only.
	/// </summary>
	private float duration;
	private float elapsed;
	/// <summary>
	/// Playback delay: Init plays then stops at once when this is positive, and FixedUpdate
	/// restarts the clip once elapsed reaches it.
	/// </summary>
	private float enableAfter;
	
	// Transforms.
	private Transform cachedTransform;
	/// <summary>
	/// Transform of animationChild, parented under this object while animating; originalParent is
	/// where ResetOriginal puts it back.
	/// </summary>
	private Transform objectTransform;
	private Transform originalParent;

	// The GameObject that is actually animating and should be reset after.
	private GameObject animationChild;

	// Different particle components we may need to infrequently change.
	private GameObject particle;

	// The entity being animated.
	// (cached is entity isn't found).
	private Entity entity;

	// Cached original data
	Vector3 originalPosition = Vector3.zero;
	/// <summary>
	/// Captured in Init and restored by ResetOriginal; zeroed again by ResetObject.
	/// </summary>
	Quaternion originalRotation = Quaternion.identity;
	Vector3 originalScale = Vector3.zero;
	/* @end */
	
	/* @region Properties */
	public AnimationMode Mode
	{
		get { return mode; }
	}

	public bool IsPlaying
	{
		// True from Init until ResetObject sets mode back to None.
		get { return mode != AnimationMode.None; }
	}

	public float Duration
	{
		get { return duration; }
		set { duration = value; }
	}

	public Transform CachedTransform
	{
		get 
		{
			if (cachedTransform == null) {
				cachedTransform = transform;
			}
			
			return cachedTransform; 
		}
	}

	public string ObjectAnimation
	{
		get { return objectAnimation; }
	}

	public Entity Entity
	{
		set { entity = value; }
	}
	/* @end Properties */
	
	/* @region Methods */
	public void Init(string[] objectAnimations, 
		AnimationMode mode,
		GameObject animationChild,
		Vector3 position,
		float enableAfter = 0.0f, 
		Item _item = null)
	{
		// Appends every name and starts the first; the rest play in turn from UpdateAnimation, and
		// an empty array makes animations[0] throw.
		animations.AddRange(objectAnimations);
		Init(animations[0], mode, animationChild, position, enableAfter, _item);
	}

	public void Init(string objectAnimation,
		AnimationMode mode,
		GameObject animationChild,
		Vector3 position, 
		float enableAfter = 0.0f, 
		Item _item = null)
	{
		if (cachedTransform == null) {
			cachedTransform = transform;
		}

		this.objectAnimation = objectAnimation;
		this.animationChild = animationChild;
		this.enableAfter = enableAfter;
		this.mode = mode;

		initTime = Time.time;
		// The indexer needs a clip with this name on the Animation component.
		duration = GetComponent<Animation>()[objectAnimation].length + enableAfter;

		// animationChild must be non-null.
		objectTransform = this.animationChild.transform;
		
		// Cache entity (break single responsibility here a bit)
		entity = this.animationChild.GetComponent<Entity>();

		// try were item.
		if (entity == null) {
			// Falls back to the passed Item, which may also be null; StopAnimation checks entity
			// for null but UpdateAnimation does not.
			entity = _item;
		}

		// Set up animation.
		originalParent = objectTransform.parent;
		
		// FAILSAFE
		originalPosition = objectTransform.position;
		originalRotation = objectTransform.rotation;
		originalScale = objectTransform.localScale;

		// Reset
		CachedTransform.position = originalPosition;

		// Update object Parent.
		objectTransform.parent = CachedTransform;
		// The holder sits at the child's old position, so the child keeps its spot unless position
		// is non-zero, which lowers it by position.y: (3, 2, 5) gives localPosition (0, -2, 0).
		objectTransform.localPosition = position != Vector3.zero ? new Vector3(0, -position.y, 0) : Vector3.zero;
		
		// Play animation.
		GetComponent<Animation>()[objectAnimation].time = 0.0f;
		GetComponent<Animation>().Play(objectAnimation);
		
		if (enableAfter > 0.0f) {
			// Stopping right after Play leaves the clip bound at time 0 until FixedUpdate calls
			// EnableAnimation.
			GetComponent<Animation>().Stop();
		}

		// Turn on our update mechanism.
		this.enabled = true;
	}
	
	/// <summary>
	/// Runs each physics step while enabled; Init enables it and ResetObject deactivates the
	/// GameObject.
	/// </summary>
	void FixedUpdate() 
	{
		elapsed = Time.time - initTime;

		// Whenever nothing is playing and the delay has passed, the clip is restarted from time 0.
		if (!GetComponent<Animation>().isPlaying && elapsed >= enableAfter) {
			EnableAnimation();
		}
		
		if (elapsed >= duration) {
			// With [A, B] queued, A's end advances to B; when one name is left, the run finishes.
			if (animations.Count > 1) {
				UpdateAnimation();
			}
			else {
				StopAnimation();
			}
		}
	}
	
	void EnableAnimation()
	{
		if (!string.IsNullOrEmpty(objectAnimation)) {
			GetComponent<Animation>()[objectAnimation].time = 0.0f;
			GetComponent<Animation>().Play(objectAnimation);
		}
	}
	
	/// <summary>
	/// Does the mode's mid-sequence step on entity, then drops the finished name and plays the
	/// next. The step runs at every advance, so three queued clips run it twice.
	/// </summary>
	void UpdateAnimation()
	{
		switch (mode) 
		{
			case AnimationMode.EvolvePlant:
				entity.Plant.Evolve();
				GameResources.CreateParticle("SPARKLEBURST", null, CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 1.5f, 0.05f);
				GameResources.CreateParticle("DUSTPUFFMEDIUM", null, CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 1f, 0.05f);
				break;
			case AnimationMode.UpgradeStructureStart:
				entity.Structure.StartUpgrading();

				particle = GameResources.CreateParticle(entity.Structure.CurrentStage.UpgradeParticleID, null, CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 2f, 0f);
				
				// Ok, we need bridge particle to be more during a specific type only.
				// Easier here than in Structure...
				if (entity.Structure.Data.Type == StructureData.Types.Bridge) {
					// Bridge particles take the structure's rotation.
					particle.transform.rotation = entity.Structure.CachedTransform.rotation;
				}
				break;
			case AnimationMode.UpgradeStructureComplete:
				entity.Structure.Upgrade(false);

				particle = GameResources.CreateParticle(entity.Structure.CurrentStage.UpgradeParticleID, null, CachedTransform.position, ParticleHandler.ParticleMode.Destroy, 2f, 0f);

				// Ok, we need bridge particle to be more during a specific type only.
				// Easier here than in Structure...
				if (entity.Structure.Data.Type == StructureData.Types.Bridge) {
					particle.transform.rotation = entity.Structure.CachedTransform.rotation;
				}
				break;
		}

		animations.RemoveAt(0);
		
		initTime = Time.time;
		// This clip's duration no longer includes enableAfter.
		duration = GetComponent<Animation>()[animations[0]].length;
		
		// Gated on the first clip's name, not on animations[0].
		if (!string.IsNullOrEmpty(objectAnimation)) {
			GetComponent<Animation>()[animations[0]].time = 0.0f;
			GetComponent<Animation>().Play(animations[0]);
		}
	}
	
	public void StopAnimation(bool destroy = false)
	{
		// Calling it again after a run has finished does nothing.
		if (mode == AnimationMode.None) {
			return;
		}

		// Stop animation.
		GetComponent<Animation>().Stop();
		
		// Complete current mode.
		switch(mode)
		{
			case AnimationMode.DestroyAnimation:
				if (entity != null) {
					// Asks AstarManager to update the graph over a 2×1×2 box around the entity.
					Manager<AstarManager>.Instance.UpdateGraph( 
						Manager<GameManager>.Instance.Player.World3D.World, entity.CachedTransform.position, new Vector3(2.0f, 1.0f, 2.0f), 0.05f);
				}

				ResetOriginal();
				break;
			case AnimationMode.EvolvePlant:
				if (entity != null) {
					Manager<AstarManager>.Instance.UpdateGraph( 
						Manager<GameManager>.Instance.Player.World3D.World, entity.CachedTransform.position, new Vector3(2.0f, 1.0f, 2.0f), 0.05f);
				}
				ResetOriginal();
				HandleData.SaveGame();
				break;
			case AnimationMode.UpgradeStructureStart:
			case AnimationMode.UpgradeStructureComplete:
				if (entity != null) {
					// Clears the structure's reference only if it still points to this instance.
					if (entity.Structure.ObjectAnimation == this) {
						entity.Structure.ObjectAnimation = null;
					}
					entity.Structure.DisableCollision();

					// Structures use a wider 10×1×10 area.
					Manager<AstarManager>.Instance.UpdateGraph( 
						Manager<GameManager>.Instance.Player.World3D.World, entity.CachedTransform.position, new Vector3(10.0f, 1.0f, 10.0f), 0.05f);
				}

				ResetOriginal();
				HandleData.SaveGame();
				break;
			// This mode does not call ResetOriginal; the item's own transform is reset locally
			// instead.
			case AnimationMode.DisableItem:
				if (entity != null) {
					Manager<AstarManager>.Instance.UpdateGraph( 
						Manager<GameManager>.Instance.Player.World3D.World, entity.CachedTransform.position, new Vector3(2.0f, 1.0f, 2.0f), 0.05f);

					entity.Item.Disable();
					entity.Item.CachedTransform.ResetLocal();
				}
				break;
			case AnimationMode.DisableEntity:
				if (entity != null) { 
					entity.Disable();
				}
				ResetOriginal();
				break;
			// DestroyItem and DestroyPlant remove the object rather than restore it.
			case AnimationMode.DestroyItem:
				if (entity != null) {
					Manager<AstarManager>.Instance.UpdateGraph(
						Manager<GameManager>.Instance.Player.World3D.World, 
						entity.CachedTransform.position, 
						new Vector3(2.0f, 1.0f, 2.0f), 0.05f
						);

					entity.Item.RemoveObject(true, true, string.Empty, Vector3.zero);
				}
				break;
			case AnimationMode.DestroyPlant:
				if (entity != null) {
					// Remove chance now if usual harvest.
					switch(entity.Plant.CurrentStage.Category)
					{
						case PlantData.Categories.Flower:
						// Flowers, crops and weeds are removed with "DESTROYWEED"; other
						// categories pass an empty string.
						case PlantData.Categories.Crop:
						case PlantData.Categories.Weed:
							entity.Plant.RemoveObject(
								true, 
								true, 
								"DESTROYWEED", 
								Vector3.zero
								);
							break;
						default:
							entity.Plant.RemoveObject(true, true, string.Empty, Vector3.zero);
							break;
					}
				}
				// The game is saved even when entity is null.
				HandleData.SaveGame();
				break;
		}

		// Reset Object
		ResetObject();
	}
	
	void ResetOriginal()
	{
		if (objectTransform != null) {
			// Parent is restored before the world values, so position and rotation land in world
			// space.
			objectTransform.parent = originalParent;
			objectTransform.position = originalPosition;
			objectTransform.rotation = originalRotation;
			objectTransform.localScale = originalScale;
		}
	}

	void ResetObject()
	{
		// Clears all per-run state so the instance can be reused by a later Init.
		mode = AnimationMode.None;
		initTime = 0.0f;
		duration = 0.0f;
		elapsed = 0.0f;
		enableAfter = 0.0f;
		objectTransform = null;
		originalParent = null;
		originalPosition = Vector3.zero;
		originalRotation = Quaternion.identity;
		originalScale = Vector3.zero;
		animationChild = null;
		entity = null;
		objectAnimation = string.Empty;
		animations.Clear();

		// Reset Pool.
		if (!GameResources.AnimationPool.Contains(this)) {
			GameResources.AnimationPool.Add(this);
		}

		// Reset.
		CachedTransform.position = new Vector3(0.0f, 0.0f, 0.0f);
		CachedTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		CachedTransform.eulerAngles = Vector3.zero;
		CachedTransform.parent = GameResources.PoolHolder;
		name = "ANIMATION";

		// Clear bindings for reuse.
		GetComponent<Animation>().clip = null;
		// Deactivation stops FixedUpdate until the next Init.
		gameObject.SetActive(false);
	}
	/* @end Methods */
}
