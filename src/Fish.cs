using UnityEngine;

/// <summary>
/// A fish swimming in open water, shown as a silhouette. It swims between free water tiles, makes
/// for fish food or the bobber when it notices them, and bites when it reaches one (the player's
/// rod nibbles as it nears the bobber and bites as it takes it); a fish that got away flees and is
/// removed.
/// </summary>
public class Fish : MonoBehaviour
{
	[SerializeField]
	private string fishItemName = "FISH";

	[SerializeField]
	private float speed = 0.5f;

	[SerializeField]
	private float noticeRange = 3f;

	[SerializeField]
	private float biteRange = 0.15f;

	private Transform cachedTransform;
	private FishSystem fishSystem;
	private GameObject silhouetteChild;
	private GameObject foodObject;
	private Vector3 target;
	private bool fleeing;
	private bool nibbled;
	private float fishLength;
	private float maxLength;
	private float minLength;

	#region Properties
	public Transform CachedTransform
	{
		get
		{
			if (cachedTransform == null)
			{
				cachedTransform = transform;
			}
			return cachedTransform;
		}
	}

	/// <summary>
	/// The ID of the item the fish becomes when caught without bait.
	/// </summary>
	public string FishItemName { get { return fishItemName; } }
	public GameObject SilhouetteChild { get { return silhouetteChild; } }

	/// <summary>
	/// The food (or bobber) the fish is swimming to, if any.
	/// </summary>
	public GameObject FoodObject { get { return foodObject; } }

	public float FishLength { get { return fishLength; } set { fishLength = value; } }
	public float MaxLength { get { return maxLength; } set { maxLength = value; } }
	public float MinLength { get { return minLength; } set { minLength = value; } }
	#endregion

	#region Methods
	public void Init(FishSystem system, GameObject silhouettePrefab)
	{
		fishSystem = system;

		if (silhouettePrefab != null && silhouetteChild == null)
		{
			silhouetteChild = Instantiate(silhouettePrefab) as GameObject;
			silhouetteChild.transform.parent = CachedTransform;
			silhouetteChild.transform.ResetLocal();
		}

		target = CachedTransform.position;
		fleeing = false;
		foodObject = null;
	}

	/// <summary>
	/// Starts swimming to the food when it is within notice range and the fish has no food yet.
	/// </summary>
	public void CheckFood(GameObject food)
	{
		if (fleeing || food == null || foodObject != null)
		{
			return;
		}

		Vector3 offset = food.transform.position - CachedTransform.position;
		offset.y = 0;
		if (offset.sqrMagnitude <= noticeRange * noticeRange)
		{
			foodObject = food;
		}
	}

	public void GiveUpOnFood()
	{
		foodObject = null;
		nibbled = false;
		target = CachedTransform.position;
	}

	/// <summary>
	/// Swims off fast and is removed once out of sight.
	/// </summary>
	public void Flee()
	{
		fleeing = true;
		foodObject = null;
		Vector3 away = CachedTransform.position - Manager<GameManager>.Instance.Player.CachedTransform.position;
		away.y = 0;
		target = CachedTransform.position + (away.sqrMagnitude > 0 ? away.normalized : Vector3.forward) * noticeRange * 2f;
	}

	private void Update()
	{
		if (fishSystem == null)
		{
			return;
		}

		if (foodObject != null && !foodObject.activeInHierarchy)
		{
			GiveUpOnFood();
		}

		if (foodObject != null)
		{
			target = foodObject.transform.position;
		}
		else if (!fleeing && (target - CachedTransform.position).sqrMagnitude < 0.01f)
		{
			target = NextSwimTarget();
		}

		Vector3 step = target - CachedTransform.position;
		step.y = 0;
		float distance = step.magnitude;

		if (foodObject != null && distance <= biteRange)
		{
			GameObject food = foodObject;
			foodObject = null;
			fishSystem.EatFishFood(this, food);
			if (food == fishSystem.Bobber.gameObject)
			{
				Manager<GameManager>.Instance.Player.FishBite();
			}
			return;
		}

		// The rod twitches once as the fish closes in on the bobber.
		if (!nibbled && foodObject == fishSystem.Bobber.gameObject && distance <= 1f)
		{
			nibbled = true;
			Manager<GameManager>.Instance.Player.FishNibble();
		}

		if (fleeing && distance <= 0.05f)
		{
			fishSystem.DestroyFish(this);
			return;
		}

		if (distance > 0.0001f)
		{
			CachedTransform.position += step / distance * Mathf.Min(distance, speed * (fleeing ? 3f : 1f) * Time.deltaTime);
			CachedTransform.rotation = Quaternion.LookRotation(step / distance);
		}
	}

	/// <summary>
	/// A free water tile next to the current one, or the current position when none is free.
	/// </summary>
	private Vector3 NextSwimTarget()
	{
		int x = Mathf.RoundToInt(CachedTransform.position.x);
		int z = Mathf.RoundToInt(CachedTransform.position.z);
		int dx = Random.Range(-1, 2);
		int dz = Random.Range(-1, 2);

		if ((dx != 0 || dz != 0) && !fishSystem.TileIsBlocked(x + dx, z + dz))
		{
			return new Vector3(x + dx, CachedTransform.position.y, z + dz);
		}

		return CachedTransform.position;
	}
	#endregion
}
