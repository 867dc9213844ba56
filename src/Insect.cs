using UnityEngine;

/// <summary>
/// A bug walking or flying around the exterior, to be caught with the net. Flying bugs make for a
/// flower they are drawn to and hover around it; crawling bugs wander and, after a while, dig in
/// and freeze until digging brings them back up. A running player close by makes a bug escape.
/// </summary>
public class Insect : MonoBehaviour
{
	/// <summary>
	/// How the bug moves.
	/// </summary>
	public enum InsectTypes
	{
		FLYING,
		CRAWLING
	}

	[SerializeField]
	private string insectName = string.Empty;

	[SerializeField]
	private InsectTypes insectType = InsectTypes.CRAWLING;

	[SerializeField]
	private float speed = 0.6f;

	[SerializeField]
	private float wanderRadius = 2f;

	private Transform cachedTransform;
	private float length;
	private bool frozen;
	private bool escaping;
	private Plant destinationPlant;
	private Vector3 destinationPosition = Vector3.zero;
	private Vector3 origin;
	private Vector3 target;
	private float moveInterval = 3f;
	private float lifeTime = 60f;
	private Timer moveTimer;
	private Timer lifeTimer;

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
	/// The ID of the item the bug becomes when caught.
	/// </summary>
	public string InsectName { get { return insectName; } }
	public InsectTypes InsectType { get { return insectType; } }
	public bool IsFlying { get { return insectType == InsectTypes.FLYING; } }

	/// <summary>
	/// Size in the catch, set when it is caught.
	/// </summary>
	public float Length { get { return length; } set { length = value; } }

	/// <summary>
	/// A frozen bug has dug in: it is hidden and cannot be caught.
	/// </summary>
	public bool Frozen { get { return frozen; } }
	public bool Escaping { get { return escaping; } }

	public Plant DestinationPlant { get { return destinationPlant; } set { destinationPlant = value; } }
	public Vector3 DestinationPosition { get { return destinationPosition; } set { destinationPosition = value; } }
	#endregion

	#region Methods
	/// <summary>
	/// Starts the bug at its current position.
	/// </summary>
	public void Init()
	{
		origin = CachedTransform.position;
		target = origin;
		frozen = false;
		escaping = false;
		moveTimer = new Timer(moveInterval);
		moveTimer.Start();
		lifeTimer = new Timer(lifeTime);
		lifeTimer.Start();
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Brings a frozen bug back up at the given position.
	/// </summary>
	public void Reset(Vector3 position)
	{
		CachedTransform.position = position;
		Init();
	}

	/// <summary>
	/// The item ID for a bug name.
	/// </summary>
	public string GetInsectName(string name)
	{
		return name.ToUpper();
	}

	/// <summary>
	/// Bugs drawn to a bigger flower stay around it longer and move on less often.
	/// </summary>
	public void SetIntervals(int growthCount)
	{
		moveInterval = 3f / Mathf.Max(1, growthCount) + 1f;
		lifeTime = 60f * Mathf.Max(1, growthCount);
		if (moveTimer != null)
		{
			moveTimer.Limit = moveInterval;
		}
		if (lifeTimer != null)
		{
			lifeTimer.Limit = lifeTime;
		}
	}

	private void Update()
	{
		if (frozen || moveTimer == null)
		{
			return;
		}

		Player player = Manager<GameManager>.Instance.Player;
		Vector3 away = CachedTransform.position - player.CachedTransform.position;
		away.y = 0;

		if (!escaping && player.CharacterState == Character.CharacterStates.Running && away.sqrMagnitude < 4f)
		{
			escaping = true;
			target = CachedTransform.position + away.normalized * wanderRadius * 2f;
		}

		if (moveTimer.Complete())
		{
			moveTimer.Reset();
			escaping = false;

			if (insectType == InsectTypes.CRAWLING && lifeTimer.Complete())
			{
				Freeze();
				return;
			}

			Vector3 centre = destinationPlant != null ? destinationPosition : origin;
			float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
			float radius = Random.Range(0f, wanderRadius);
			target = new Vector3(centre.x + Mathf.Cos(angle) * radius, CachedTransform.position.y, centre.z + Mathf.Sin(angle) * radius);
		}

		Vector3 step = target - CachedTransform.position;
		step.y = 0;
		if (step.sqrMagnitude > 0.0001f)
		{
			float distance = Mathf.Min(step.magnitude, speed * (escaping ? 3f : 1f) * Time.deltaTime);
			CachedTransform.position += step.normalized * distance;
			CachedTransform.rotation = Quaternion.LookRotation(step.normalized);
		}
	}

	private void Freeze()
	{
		frozen = true;
		gameObject.SetActive(false);
	}
	#endregion
}
