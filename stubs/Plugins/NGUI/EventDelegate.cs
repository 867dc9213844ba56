// Stands in for NGUI's EventDelegate: a method named on a target script, or a callback, run from a list.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One entry of an NGUI event list: either a callback or a parameterless method named on a
/// target script, found by reflection on the target's type and its bases.
/// </summary>
[Serializable]
public class EventDelegate
{
	/// <summary>
	/// A parameterless method to call.
	/// </summary>
	public delegate void Callback();

	[SerializeField] private MonoBehaviour mTarget;
	[SerializeField] private string mMethodName;

	private Callback mCallback;

	/// <summary>
	/// An empty entry, as deserialised data starts.
	/// </summary>
	public EventDelegate()
	{
	}

	/// <summary>
	/// An entry that calls the given callback.
	/// </summary>
	public EventDelegate(Callback call)
	{
		this.mCallback = call;
	}

	/// <summary>
	/// An entry that calls the named method on the target.
	/// </summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.mTarget = target;
		this.mMethodName = methodName;
	}

	/// <summary>
	/// The script whose method is called.
	/// </summary>
	public MonoBehaviour target
	{
		get { return this.mTarget; }
		set
		{
			this.mTarget = value;
			this.mCallback = null;
		}
	}

	/// <summary>
	/// Name of the method called on the target.
	/// </summary>
	public string methodName
	{
		get { return this.mMethodName; }
		set
		{
			this.mMethodName = value;
			this.mCallback = null;
		}
	}

	/// <summary>
	/// Whether there is something to call: a callback, or a live target with a method name.
	/// </summary>
	public bool isValid
	{
		get { return this.mCallback != null || (this.mTarget != null && !string.IsNullOrEmpty(this.mMethodName)); }
	}

	/// <summary>
	/// Calls the callback or the target's method; false when there is nothing to call or the
	/// method is not found.
	/// </summary>
	public bool Execute()
	{
		if (this.mCallback == null && this.mTarget != null && !string.IsNullOrEmpty(this.mMethodName))
		{
			MethodInfo method = FindMethod(this.mTarget.GetType(), this.mMethodName);
			if (method == null)
			{
				Debug.LogError("Could not find method '" + this.mMethodName + "' on " + this.mTarget.GetType());
				return false;
			}
			this.mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), this.mTarget, method);
		}
		if (this.mCallback == null)
		{
			return false;
		}
		this.mCallback();
		return true;
	}

	/// <summary>
	/// Runs every valid entry of the list in order.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null && del.isValid)
			{
				del.Execute();
			}
		}
	}

	private static MethodInfo FindMethod(Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (method != null && method.ReturnType == typeof(void))
			{
				return method;
			}
		}
		return null;
	}
}
