// Stand-in for UnityEngine.MonoBehaviour (coroutines, Invoke), ScriptableObject and the yield
// instructions. The life-cycle messages are sent by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// The base of the game's scripts. Host calls Awake, OnEnable, Start, Update, ... by name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		/// <summary>
		/// Starts a coroutine; it runs at once up to its first yield.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (!this.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + this.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			Host.coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return this.StartCoroutine(methodName, value, true);
		}

		/// <summary>
		/// Starts the method of that name taking the value, or (without one) the method taking none.
		/// </summary>
		private Coroutine StartCoroutine(string methodName, object value, bool hasValue)
		{
			IEnumerator routine = Host.Invoke(this, methodName, value, hasValue) as IEnumerator;
			Coroutine coroutine = this.StartCoroutine(routine);
			if (coroutine != null)
			{
				coroutine.methodName = methodName;
			}
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return this.StartCoroutine(methodName, null, false);
		}

		/// <summary>
		/// Stops the coroutines of this behaviour started by this method name.
		/// </summary>
		public void StopCoroutine(string methodName)
		{
			Host.StopCoroutines(c => c.owner == this && c.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Host.StopCoroutines(c => c.owner == this && c.routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Host.StopCoroutines(c => c == routine);
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(c => c.owner == this);
		}

		/// <summary>
		/// Calls the method by name after time seconds of game time.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.PendingInvoke { owner = this, methodName = methodName, time = Time.time + time, repeatRate = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new Host.PendingInvoke { owner = this, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
		}

		public void CancelInvoke()
		{
			Host.invokes.RemoveAll(i => i.owner == this);
		}

		public void CancelInvoke(string methodName)
		{
			Host.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// A data object that lives outside the scene.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null)
			{
				return null;
			}
			ScriptableObject instance = Allocate(type);
			Serialization.FillDefaults(instance);
			Host.Call(instance, "Awake");
			Host.Call(instance, "OnEnable");
			return instance;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			Type type = Host.FindType(className);
			return type == null ? null : CreateInstance(type);
		}

		/// <summary>
		/// Runs the parameterless constructor where the class has one; otherwise, as Unity does, makes
		/// the object without running a constructor.
		/// </summary>
		internal static ScriptableObject Allocate(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return (ScriptableObject)Activator.CreateInstance(type, true);
			}
			ScriptableObject instance = (ScriptableObject)RuntimeHelpers.GetUninitializedObject(type);
			instance.NewIdentity();
			instance.name = string.Empty;
			return instance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}

	/// <summary>
	/// The base of the objects a coroutine can yield.
	/// </summary>
	public class YieldInstruction
	{
	}

	/// <summary>
	/// Resumes the coroutine once this many seconds of game time have passed.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Resumes the coroutine at the end of the frame.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// Resumes the coroutine after the next FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>
	/// An asynchronous operation (a coroutine waits for isDone).
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; } = true;

		public virtual float progress
		{
			get { return this.isDone ? 1f : 0f; }
		}
	}

	/// <summary>
	/// A running coroutine: an iterator advanced by Host according to what it yields.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal string methodName;
		internal bool done;

		internal int waitFrame;
		internal float waitUntil;
		internal Coroutine waitCoroutine;
		internal Func<bool> waitCondition;
		internal bool waitEndOfFrame;
		internal bool waitFixedUpdate;

		private readonly List<Coroutine> waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		/// <summary>
		/// True when the coroutine's wait is over in the given phase of the current frame.
		/// </summary>
		internal bool Ready(bool endOfFrame, bool fixedUpdate)
		{
			if (this.done || this.waitCoroutine != null)
			{
				return false;
			}
			if (fixedUpdate || this.waitFixedUpdate)
			{
				return fixedUpdate && this.waitFixedUpdate;
			}
			if (endOfFrame || this.waitEndOfFrame)
			{
				return endOfFrame && this.waitEndOfFrame;
			}
			return Time.frameCount > this.waitFrame && Time.time >= this.waitUntil && (this.waitCondition == null || this.waitCondition());
		}

		internal void Advance()
		{
			this.waitCoroutine = null;
			this.waitCondition = null;
			this.waitEndOfFrame = false;
			this.waitFixedUpdate = false;
			this.waitUntil = 0f;
			this.waitFrame = Time.frameCount;
			bool more;
			try
			{
				more = this.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				this.Finish();
				return;
			}
			object current = this.routine.Current;
			if (current is WaitForSeconds)
			{
				this.waitUntil = Time.time + ((WaitForSeconds)current).seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				this.waitEndOfFrame = true;
			}
			else if (current is WaitForFixedUpdate)
			{
				this.waitFixedUpdate = true;
			}
			else if (current is Coroutine && !((Coroutine)current).done)
			{
				this.WaitFor((Coroutine)current);
			}
			else if (current is IEnumerator)
			{
				Coroutine nested = new Coroutine(this.owner, (IEnumerator)current);
				Host.coroutines.Add(nested);
				nested.Advance();
				if (!nested.done)
				{
					this.WaitFor(nested);
				}
			}
			else if (current is WWW)
			{
				WWW www = (WWW)current;
				this.waitCondition = () => www.isDone;
			}
			else if (current is AsyncOperation)
			{
				AsyncOperation operation = (AsyncOperation)current;
				this.waitCondition = () => operation.isDone;
			}
		}

		private void WaitFor(Coroutine other)
		{
			this.waitCoroutine = other;
			other.waiters.Add(this);
		}

		/// <summary>
		/// Ends the coroutine; the coroutines waiting for it continue at once.
		/// </summary>
		internal void Finish()
		{
			if (this.done)
			{
				return;
			}
			this.done = true;
			Host.coroutines.Remove(this);
			foreach (Coroutine waiter in this.waiters.ToArray())
			{
				if (!waiter.done && waiter.waitCoroutine == this)
				{
					waiter.Advance();
				}
			}
			this.waiters.Clear();
		}

		/// <summary>
		/// Stops the coroutine without resuming those waiting for it (as Unity leaves them waiting).
		/// </summary>
		internal void Stop()
		{
			this.done = true;
			Host.coroutines.Remove(this);
		}
	}
}
