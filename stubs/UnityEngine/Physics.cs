// Stand-in for Unity's physics types: colliders keep their shape and give world bounds, a raycast
// tests the enabled colliders' bounds (a scene without colliders is hit by nothing), a trigger's
// bounds coming to overlap another collider's raise OnTriggerEnter (and OnTriggerExit when they no
// longer do), and the character controller moves its transform without collision response.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A set of layers as a bit mask.
	/// </summary>
	public struct LayerMask
	{
		public int value { get; set; }

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}
	}

	/// <summary>
	/// What a raycast hit.
	/// </summary>
	public struct RaycastHit
	{
		public Vector3 point { get; set; }

		public Vector3 normal { get; set; }

		public float distance { get; set; }

		public Collider collider { get; set; }

		public Transform transform
		{
			get { return this.collider == null ? null : this.collider.transform; }
		}
	}

	/// <summary>
	/// A collision reported to OnCollisionEnter (there is no simulation here, so none is reported).
	/// </summary>
	public class Collision
	{
		public Collider collider { get; internal set; }

		public GameObject gameObject
		{
			get { return this.collider == null ? null : this.collider.gameObject; }
		}
	}

	/// <summary>
	/// The base of colliders.
	/// </summary>
	public class Collider : Component
	{
		public Collider()
		{
			Physics.made.Add(this);
		}

		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		/// <summary>
		/// The world-space box around the collider.
		/// </summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(this.transform.position, Vector3.zero); }
		}

		/// <summary>
		/// Where the ray enters the collider's bounds, if it does within maxDistance.
		/// </summary>
		internal virtual bool Raycast(Ray ray, float maxDistance, out float distance)
		{
			Bounds b = this.bounds;
			float near = 0f, far = maxDistance;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float origin = ray.origin[axis], direction = ray.direction[axis], min = b.min[axis], max = b.max[axis];
				if (Mathf.Abs(direction) < 1E-08f)
				{
					if (origin < min || origin > max)
					{
						return false;
					}
					continue;
				}
				float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			distance = near;
			return true;
		}

		protected Bounds BoxBounds(Vector3 center, Vector3 size)
		{
			Bounds result = new Bounds(this.transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				result.Encapsulate(this.transform.TransformPoint(center + Vector3.Scale(corner, size)));
			}
			return result;
		}
	}

	/// <summary>
	/// A box-shaped collider.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get { return this.BoxBounds(this.center, this.size); }
		}
	}

	/// <summary>
	/// A sphere-shaped collider.
	/// </summary>
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = this.transform.lossyScale;
				float r = this.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
				return new Bounds(this.transform.TransformPoint(this.center), Vector3.one * r * 2f);
			}
		}
	}

	/// <summary>
	/// A capsule-shaped collider; direction 0, 1, 2 is the X, Y, Z axis.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		public float height { get; set; } = 2f;

		public int direction { get; set; } = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = Vector3.one * this.radius * 2f;
				size[this.direction] = Mathf.Max(this.height, this.radius * 2f);
				return this.BoxBounds(this.center, size);
			}
		}
	}

	/// <summary>
	/// A collider shaped by a mesh (its bounds here).
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		public override Bounds bounds
		{
			get { return this.sharedMesh == null ? base.bounds : this.BoxBounds(this.sharedMesh.bounds.center, this.sharedMesh.bounds.size); }
		}
	}

	/// <summary>
	/// Moves a character; with no physics scene it moves straight by the motion asked for.
	/// </summary>
	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		public float height { get; set; } = 2f;

		public Vector3 velocity { get; private set; }

		public bool isGrounded { get; private set; } = true;

		/// <summary>
		/// Moves along the ground at speed (units per second) for this frame; gravity has no ground to fall to here.
		/// </summary>
		public bool SimpleMove(Vector3 speed)
		{
			speed.y = 0f;
			this.velocity = speed;
			this.transform.position += speed * Time.deltaTime;
			return this.isGrounded;
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(this.radius * 2f, Mathf.Max(this.height, this.radius * 2f), this.radius * 2f);
				return this.BoxBounds(this.center, size);
			}
		}
	}

	/// <summary>
	/// A physics body; keeps its settings (there is no simulation).
	/// </summary>
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }

		public bool useGravity { get; set; } = true;
	}

	/// <summary>
	/// Scene queries against the colliders present.
	/// </summary>
	public static class Physics
	{
		private static readonly HashSet<long> ignored = new HashSet<long>();

		/// <summary>
		/// The colliders made, until they are found destroyed or on a prefab template.
		/// </summary>
		internal static readonly List<Collider> made = new List<Collider>();

		/// <summary>
		/// The pairs of colliders whose bounds overlapped in the last frame, one of them a trigger.
		/// </summary>
		private static HashSet<long> touching = new HashSet<long>();

		/// <summary>
		/// Casts a ray against the bounds of the enabled colliders on active objects in the layer mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (Object found in Host.FindActive(typeof(Collider)))
			{
				Collider collider = (Collider)found;
				float distance;
				if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, maxDistance, out distance) && (!hit || distance < hitInfo.distance))
				{
					hit = true;
					hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance), normal = -ray.direction };
				}
			}
			return hit;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, -1);
		}

		/// <summary>
		/// Records that the two colliders ignore each other (or no longer do).
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			long key = Key(collider1, collider2);
			if (ignore)
			{
				ignored.Add(key);
			}
			else
			{
				ignored.Remove(key);
			}
		}

		public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
		{
			return ignored.Contains(Key(collider1, collider2));
		}

		/// <summary>
		/// Sends OnTriggerEnter to both objects of each pair of enabled colliders on active objects,
		/// one of them a trigger, whose bounds have come to overlap since the last frame, and
		/// OnTriggerExit to both of each such pair whose bounds no longer overlap. As in Unity, a
		/// collider destroyed, disabled or deactivated while it overlaps sends no OnTriggerExit.
		/// </summary>
		internal static void SendTriggerEvents()
		{
			made.RemoveAll(c => c.destroyed || c.gameObject.isTemplate);
			List<Collider> colliders = made.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
			List<Bounds> bounds = colliders.ConvertAll(c => c.bounds);
			HashSet<long> overlapping = new HashSet<long>();
			List<Collider> entered = new List<Collider>();
			List<Collider> exited = new List<Collider>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if (colliders[i].isTrigger || colliders[j].isTrigger)
					{
						long key = Key(colliders[i], colliders[j]);
						if (bounds[i].Intersects(bounds[j]))
						{
							overlapping.Add(key);
							if (!touching.Contains(key))
							{
								entered.Add(colliders[i]);
								entered.Add(colliders[j]);
							}
						}
						else if (touching.Contains(key))
						{
							exited.Add(colliders[i]);
							exited.Add(colliders[j]);
						}
					}
				}
			}
			touching = overlapping;
			SendTriggerMessages(entered, "OnTriggerEnter");
			SendTriggerMessages(exited, "OnTriggerExit");
		}

		/// <summary>
		/// Sends the message to both objects of each pair in the list, naming the other collider.
		/// </summary>
		private static void SendTriggerMessages(List<Collider> pairs, string message)
		{
			for (int i = 0; i < pairs.Count; i += 2)
			{
				SendTriggerMessage(pairs[i], pairs[i + 1], message);
				SendTriggerMessage(pairs[i + 1], pairs[i], message);
			}
		}

		private static void SendTriggerMessage(Collider collider, Collider other, string message)
		{
			foreach (Component component in collider.gameObject.GetComponents<MonoBehaviour>())
			{
				Host.Call(component, message, other, true);
			}
		}

		private static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}
	}
}
