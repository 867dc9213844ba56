// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: parts attached to a GameObject.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A part of a GameObject; forwards the look-ups to it.
	/// </summary>
	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject
		{
			get { return this.gameObjectValue; }
		}

		public Transform transform
		{
			get { return this.gameObjectValue.transform; }
		}

		public override string name
		{
			get { return this.gameObjectValue.name; }
			set { this.gameObjectValue.name = value; }
		}

		public string tag
		{
			get { return this.gameObjectValue.tag; }
			set { this.gameObjectValue.tag = value; }
		}

		public Component GetComponent(Type type) { return this.gameObjectValue.GetComponent(type); }
		public T GetComponent<T>() { return this.gameObjectValue.GetComponent<T>(); }
		public T[] GetComponents<T>() { return this.gameObjectValue.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return this.gameObjectValue.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return this.gameObjectValue.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return this.gameObjectValue.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return this.gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { this.gameObjectValue.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { this.gameObjectValue.SendMessage(methodName, value); }
	}

	/// <summary>
	/// A component that can be enabled and disabled.
	/// </summary>
	public class Behaviour : Component
	{
		private bool enabledValue = true;

		/// <summary>
		/// Enabling or disabling an awake MonoBehaviour on an active object calls OnEnable / OnDisable.
		/// </summary>
		public bool enabled
		{
			get { return this.enabledValue; }
			set
			{
				if (this.enabledValue == value)
				{
					return;
				}
				this.enabledValue = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null && behaviour.awoken && !this.destroyed && this.gameObject.activeInHierarchy)
				{
					Host.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return this.enabledValue && !this.destroyed && this.gameObject.activeInHierarchy; }
		}
	}
}
