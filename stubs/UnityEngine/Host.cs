// Stand-in for Unity's player loop: the one scene, the life-cycle messages sent by reflection,
// coroutines, invokes and deferred destroys. The example and the tests drive it through Host.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs frames in Unity's place: Step() is one frame of a fixed length, so every run is repeatable.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// The pending call of Invoke / InvokeRepeating.
		/// </summary>
		internal sealed class PendingInvoke
		{
			public MonoBehaviour owner;
			public string methodName;
			public float time;
			public float repeatRate;
		}

		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		private static readonly List<Object> pendingDestroys = new List<Object>();
		private static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		private static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		/// <summary>
		/// The length of one frame in seconds of game time (before Time.timeScale).
		/// </summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>
		/// Runs one frame: time advances, then Start, FixedUpdate, trigger enters and exits, Update, invokes,
		/// coroutines, LateUpdate, OnGUI, end-of-frame coroutines and the destroys that are due.
		/// </summary>
		public static void Step()
		{
			Time.Advance(FrameTime);
			Input.BeginFrame();
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.started && behaviour.isActiveAndEnabled)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			SendToStarted("FixedUpdate");
			Physics.SendTriggerEvents();
			RunCoroutines(false, true);
			SendToStarted("Update");
			RunInvokes();
			RunCoroutines(false, false);
			SendToStarted("LateUpdate");
			GUI.BeginFrame();
			SendToStarted("OnGUI");
			RunCoroutines(true, false);
			Object[] destroys = pendingDestroys.ToArray();
			pendingDestroys.Clear();
			foreach (Object obj in destroys)
			{
				DestroyNow(obj);
			}
			GUI.EndFrame();
		}

		/// <summary>
		/// Runs the given number of frames.
		/// </summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		/// <summary>
		/// Runs frames until at least the given seconds of game time have passed.
		/// </summary>
		public static void RunSeconds(float seconds)
		{
			float end = Time.time + seconds;
			while (Time.time < end - 1E-05f)
			{
				Step();
			}
		}

		/// <summary>
		/// Destroys every object and resets the frame time, Time, Input, Random, GUI, Screen and Application so a run starts fresh.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			sceneObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			FrameTime = 1f / 30f;
			Time.Reset();
			Input.Reset();
			Random.InitState(0);
			GUI.Reset();
			Screen.Reset();
			Application.Reset();
			Resources.Reset();
			PlayerPrefs.Reload();
		}

		/// <summary>
		/// Sends OnApplicationPause(paused) to every active behaviour, as Unity does when the player is paused or resumed.
		/// </summary>
		public static void SetApplicationPause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		internal static void SendToAll(string methodName, object argument)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.isActiveAndEnabled)
				{
					Call(behaviour, methodName, argument, true);
				}
			}
		}

		private static void SendToStarted(string methodName)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.started && behaviour.isActiveAndEnabled)
				{
					Call(behaviour, methodName);
				}
			}
		}

		private static void RunCoroutines(bool endOfFrame, bool fixedUpdate)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.done)
				{
					continue;
				}
				if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
				{
					coroutine.Stop();
				}
				else if (coroutine.Ready(endOfFrame, fixedUpdate))
				{
					coroutine.Advance();
				}
			}
		}

		private static void RunInvokes()
		{
			foreach (PendingInvoke invoke in invokes.ToArray())
			{
				if (!invoke.owner)
				{
					invokes.Remove(invoke);
				}
				else if (invoke.time <= Time.time && invoke.owner.gameObject.activeInHierarchy && invokes.Contains(invoke))
				{
					if (invoke.repeatRate > 0f)
					{
						invoke.time += invoke.repeatRate;
					}
					else
					{
						invokes.Remove(invoke);
					}
					Call(invoke.owner, invoke.methodName);
				}
			}
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine coroutine in coroutines.FindAll(match))
			{
				coroutine.Stop();
			}
		}

		/// <summary>
		/// Awake and OnEnable of a component just added to (or first activated on) an active object.
		/// </summary>
		internal static void Awaken(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null || behaviour.destroyed)
			{
				return;
			}
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				behaviours.Add(behaviour);
				Call(behaviour, "Awake");
			}
			if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
			{
				Call(behaviour, "OnEnable");
			}
		}

		/// <summary>
		/// Sends Awake/OnEnable (activated) or OnDisable (deactivated) through the subtree whose activeInHierarchy changed.
		/// </summary>
		internal static void PropagateActive(GameObject go, bool activated)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (activated)
				{
					if (go.activeInHierarchy)
					{
						Awaken(component);
					}
				}
				else
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour != null && behaviour.awoken && behaviour.enabled && !behaviour.destroyed)
					{
						Call(behaviour, "OnDisable");
					}
					if (behaviour != null)
					{
						StopCoroutines(c => c.owner == behaviour);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					PropagateActive(child.gameObject, activated);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj)
		{
			pendingDestroys.Add(obj);
		}

		/// <summary>
		/// Destroys at once: OnDisable and OnDestroy of the behaviours, then the object leaves the scene.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy)
				{
					PropagateActive(go, false);
				}
				DestroyTree(go);
				go.transform.DetachFromParent();
			}
			else if (component is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted.");
			}
			else if (component != null)
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.isActiveAndEnabled && behaviour.awoken)
				{
					Call(behaviour, "OnDisable");
				}
				component.gameObject.components.Remove(component);
				DestroyComponent(component);
			}
			else
			{
				if (obj is ScriptableObject)
				{
					Call(obj, "OnDestroy");
				}
				obj.destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Component component in go.components.ToArray())
			{
				DestroyComponent(component);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			sceneObjects.Remove(go);
			go.destroyed = true;
		}

		private static void DestroyComponent(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				StopCoroutines(c => c.owner == behaviour);
				invokes.RemoveAll(i => i.owner == behaviour);
				if (behaviour.awoken)
				{
					Call(behaviour, "OnDestroy");
				}
				behaviours.Remove(behaviour);
			}
			component.destroyed = true;
		}

		/// <summary>
		/// Every live object of the type on an active scene object (components) or in the scene (GameObjects).
		/// </summary>
		internal static IEnumerable<Object> FindActive(Type type)
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					yield return go;
				}
				foreach (Component component in go.components.ToArray())
				{
					if (type.IsInstanceOfType(component) && !component.destroyed)
					{
						yield return component;
					}
				}
			}
		}

		/// <summary>
		/// Calls a message method (public or private, declared on the type or a base type) if the target has one.
		/// </summary>
		internal static bool Call(object target, string methodName)
		{
			return Call(target, methodName, null, false);
		}

		internal static bool Call(object target, string methodName, object argument, bool hasArgument)
		{
			MethodInfo method = FindMethod(target.GetType(), methodName, hasArgument);
			if (method == null)
			{
				return false;
			}
			try
			{
				object result = method.Invoke(target, method.GetParameters().Length == 1 ? new object[] { argument } : null);
				MonoBehaviour behaviour = target as MonoBehaviour;
				if (result is System.Collections.IEnumerator && behaviour != null)
				{
					behaviour.StartCoroutine((System.Collections.IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		/// <summary>
		/// Calls a method by name and returns its result (StartCoroutine by name).
		/// </summary>
		internal static object Invoke(object target, string methodName, object argument, bool hasArgument)
		{
			MethodInfo method = FindMethod(target.GetType(), methodName, hasArgument);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 1 ? new object[] { argument } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		private static MethodInfo FindMethod(Type type, string methodName, bool hasArgument)
		{
			string key = type.AssemblyQualifiedName + ":" + methodName;
			MethodInfo[] methods;
			if (!methodCache.TryGetValue(key, out methods))
			{
				MethodInfo none = null, one = null;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.Name != methodName || method.IsGenericMethodDefinition)
						{
							continue;
						}
						int count = method.GetParameters().Length;
						if (count == 0 && none == null)
						{
							none = method;
						}
						else if (count == 1 && one == null)
						{
							one = method;
						}
					}
				}
				methods = new MethodInfo[] { none, one };
				methodCache[key] = methods;
			}
			return hasArgument ? methods[1] ?? methods[0] : methods[0];
		}

		/// <summary>
		/// Finds a type by its name (or full name) across the loaded assemblies.
		/// </summary>
		internal static Type FindType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = assembly.GetType(name);
				if (found != null)
				{
					break;
				}
			}
			if (found == null)
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types;
					}
					found = Array.Find(types, t => t != null && t.Name == name);
					if (found != null)
					{
						break;
					}
				}
			}
			if (found != null)
			{
				typeCache[name] = found;
			}
			return found;
		}
	}
}
