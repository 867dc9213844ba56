// Stand-in for UnityEngine.Transform: the hierarchy (parent, ordered children, paths) and the
// local/world position, rotation and scale, with the world values computed through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The coordinate space of a relative move or rotation.
	/// </summary>
	public enum Space
	{
		World,
		Self
	}

	/// <summary>
	/// Position, rotation, scale and place in the hierarchy of a GameObject.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentValue;

		public Vector3 localPosition { get; set; } = Vector3.zero;

		public Quaternion localRotation { get; set; } = Quaternion.identity;

		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// The parent; setting it keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return this.parentValue; }
			set { this.SetParent(value, true); }
		}

		public Transform root
		{
			get { return this.parentValue == null ? this : this.parentValue.root; }
		}

		public int childCount
		{
			get { return this.children.Count; }
		}

		public void SetParent(Transform parent)
		{
			this.SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == this.parentValue)
			{
				return;
			}
			Vector3 worldPosition = this.position;
			Quaternion worldRotation = this.rotation;
			Vector3 worldScale = this.lossyScale;
			bool wasActive = this.gameObject.activeInHierarchy;
			if (this.parentValue != null)
			{
				this.parentValue.children.Remove(this);
			}
			this.parentValue = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
			if (worldPositionStays)
			{
				this.position = worldPosition;
				this.rotation = worldRotation;
				Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
				this.localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (wasActive != this.gameObject.activeInHierarchy)
			{
				Host.PropagateActive(this.gameObject, !wasActive);
			}
		}

		internal void DetachFromParent()
		{
			if (this.parentValue != null)
			{
				this.parentValue.children.Remove(this);
				this.parentValue = null;
			}
		}

		public Vector3 position
		{
			get { return this.parentValue == null ? this.localPosition : this.parentValue.TransformPoint(this.localPosition); }
			set { this.localPosition = this.parentValue == null ? value : this.parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return this.parentValue == null ? this.localRotation : this.parentValue.rotation * this.localRotation; }
			set { this.localRotation = this.parentValue == null ? value : Quaternion.Inverse(this.parentValue.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return this.localRotation.eulerAngles; }
			set { this.localRotation = Quaternion.Euler(value); }
		}

		public Vector3 eulerAngles
		{
			get { return this.rotation.eulerAngles; }
			set { this.rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// The world scale (exact without rotated non-uniform parents, as Unity's own is approximate).
		/// </summary>
		public Vector3 lossyScale
		{
			get { return this.parentValue == null ? this.localScale : Vector3.Scale(this.parentValue.lossyScale, this.localScale); }
		}

		public Vector3 forward
		{
			get { return this.rotation * Vector3.forward; }
			set { this.rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return this.rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return this.rotation * Vector3.up; }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = this.localPosition + this.localRotation * Vector3.Scale(this.localScale, point);
			return this.parentValue == null ? local : this.parentValue.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 local = this.parentValue == null ? point : this.parentValue.InverseTransformPoint(point);
			local = Quaternion.Inverse(this.localRotation) * (local - this.localPosition);
			return new Vector3(Divide(local.x, this.localScale.x), Divide(local.y, this.localScale.y), Divide(local.z, this.localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return this.rotation * direction;
		}

		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(this.rotation) * direction;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			this.position += relativeTo == Space.World ? translation : this.TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			this.Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			Quaternion delta = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self)
			{
				this.localRotation = this.localRotation * delta;
			}
			else
			{
				this.rotation = delta * this.rotation;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
		{
			this.Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 direction = worldPosition - this.position;
			if (direction.sqrMagnitude > 1E-10f)
			{
				this.rotation = Quaternion.LookRotation(direction, worldUp);
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			this.LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Transform target)
		{
			this.LookAt(target.position, Vector3.up);
		}

		/// <summary>
		/// Finds a descendant by a path of child names, "A/B/C".
		/// </summary>
		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name)
		{
			return this.Find(name);
		}

		public Transform GetChild(int index)
		{
			// A bad index throws the list's ArgumentOutOfRangeException here, while Unity throws a
			// UnityException ("Transform child out of bounds").
			return this.children[index];
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentValue)
			{
				if (t == parent)
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			// The children are copied to an array first, so the loop sees the children as they
			// were when it began and parenting changes during it are not seen. Unity's own
			// enumerator instead reads childCount and GetChild live at each step.
			return this.children.ToArray().GetEnumerator();
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}
