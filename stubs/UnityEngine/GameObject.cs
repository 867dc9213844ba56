// Stand-in for UnityEngine.GameObject: a named node of the scene with a Transform, components,
// active state, layer and tag, scene look-ups and reflection-based messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A scene object: always has a Transform; holds components.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;

		/// <summary>
		/// True for a prefab loaded through Resources: not part of the scene, only copied.
		/// </summary>
		internal bool isTemplate;

		private readonly Transform cachedTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type type in components)
			{
				this.AddComponent(type);
			}
		}

		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.isTemplate = template;
			this.cachedTransform = new Transform();
			this.cachedTransform.gameObjectValue = this;
			this.components.Add(this.cachedTransform);
			if (!template)
			{
				Host.sceneObjects.Add(this);
			}
		}

		public Transform transform
		{
			get { return this.cachedTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool isStatic { get; set; }

		public bool activeSelf
		{
			get { return this.activeSelfValue; }
		}

		/// <summary>
		/// Active itself and through all parents, and part of the scene.
		/// </summary>
		public bool activeInHierarchy
		{
			get { return !this.isTemplate && !this.destroyed && this.ActiveChain; }
		}

		internal bool ActiveChain
		{
			get
			{
				Transform parent = this.cachedTransform.parent;
				return this.activeSelfValue && (parent == null || parent.gameObject.ActiveChain);
			}
		}

		public void SetActive(bool value)
		{
			if (this.activeSelfValue == value)
			{
				return;
			}
			bool was = this.activeInHierarchy;
			this.activeSelfValue = value;
			if (was != this.activeInHierarchy)
			{
				Host.PropagateActive(this, !was);
			}
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (this.GetComponent(required.m_Type0) == null)
				{
					this.AddComponent(required.m_Type0);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObjectValue = this;
			Serialization.FillDefaults(component);
			this.components.Add(component);
			if (this.activeInHierarchy)
			{
				Host.Awaken(component);
			}
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)this.AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in this.components)
			{
				if (type.IsInstanceOfType(component) && !component.destroyed)
				{
					return component;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)this.GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			List<Component> result = new List<Component>();
			this.Collect(typeof(T), result, false, false);
			return Cast<T>(result);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] found = this.GetComponentsInChildren<T>(includeInactive);
			return found.Length > 0 ? found[0] : default(T);
		}

		public T GetComponentInChildren<T>()
		{
			return this.GetComponentInChildren<T>(false);
		}

		/// <summary>
		/// The components of the type on this object and its descendants, depth first; inactive objects only if asked.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> result = new List<Component>();
			this.Collect(typeof(T), result, true, includeInactive);
			return Cast<T>(result);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return this.GetComponentsInChildren<T>(false);
		}

		private void Collect(Type type, List<Component> result, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !this.ActiveChain)
			{
				return;
			}
			foreach (Component component in this.components)
			{
				if (type.IsInstanceOfType(component) && !component.destroyed)
				{
					result.Add(component);
				}
			}
			if (children)
			{
				foreach (Transform child in this.cachedTransform.children)
				{
					child.gameObject.Collect(type, result, true, includeInactive);
				}
			}
		}

		private static T[] Cast<T>(List<Component> components)
		{
			return components.ConvertAll(c => (T)(object)c).ToArray();
		}

		/// <summary>
		/// Calls the method named methodName on every MonoBehaviour of this object; logs an error if none has it.
		/// </summary>
		public void SendMessage(string methodName)
		{
			this.SendMessage(methodName, null, false);
		}

		/// <summary>
		/// Calls the method named methodName with the value on every MonoBehaviour of this object.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			this.SendMessage(methodName, value, true);
		}

		private void SendMessage(string methodName, object value, bool hasValue)
		{
			bool received = false;
			foreach (Component component in this.components.ToArray())
			{
				received |= component is MonoBehaviour && Host.Call(component, methodName, value, hasValue);
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// Finds an active scene object by name, or by a path "A/B/C" ("/A/B" starts at a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			string first = fromRoot ? parts[1] : parts[0];
			string rest = string.Join("/", parts, fromRoot ? 2 : 1, parts.Length - (fromRoot ? 2 : 1));
			foreach (GameObject go in Host.sceneObjects.ToArray())
			{
				if (go.name != first || !go.activeInHierarchy || fromRoot && go.transform.parent != null)
				{
					continue;
				}
				Transform found = rest.Length == 0 ? go.transform : go.transform.Find(rest);
				if (found != null && found.gameObject.activeInHierarchy)
				{
					return found.gameObject;
				}
			}
			return null;
		}
	}
}
