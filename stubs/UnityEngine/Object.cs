// Stand-in for UnityEngine.Object: identity, the destroyed-is-null rule, Instantiate (a copy of the
// serialized state as Unity makes it), Destroy and the scene look-ups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The base of everything the engine owns. A destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		private static int nextInstanceId = 1;

		private int instanceId = nextInstanceId++;
		private string objectName = string.Empty;

		internal bool destroyed;

		/// <summary>
		/// The object's name (a component shares its GameObject's name).
		/// </summary>
		public virtual string name
		{
			get { return this.objectName; }
			set { this.objectName = value ?? string.Empty; }
		}

		internal void NewIdentity()
		{
			this.instanceId = nextInstanceId++;
		}

		public int GetInstanceID()
		{
			return this.instanceId;
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other || other == null && this.destroyed;
		}

		public override int GetHashCode()
		{
			return this.instanceId;
		}

		public override string ToString()
		{
			return this.name + " (" + this.GetType().FullName + ")";
		}

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Copies a GameObject (with its children and components) or a component's GameObject, or
		/// makes a field-by-field copy of any other object.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent);
		}

		/// <summary>
		/// Destroys the object at the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj)
			{
				Host.ScheduleDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			Host.DestroyNow(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			Host.DestroyNow(obj);
		}

		/// <summary>
		/// Marks the object to survive a scene load; there is one scene here, so nothing is unloaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object found in Host.FindActive(type))
			{
				return found;
			}
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Host.FindActive(type)).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<Object>(Host.FindActive(typeof(T))).ConvertAll(o => (T)o).ToArray();
		}
	}
}
