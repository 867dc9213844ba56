/*
 * Declares a static holder whose only member is a private nested type that pairs an enumerator
 * routine with a completion predicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class EditorCoroutineManager
{
	private class EditorCoroutine
	{
		/// <summary>
		/// Done is kept as a callback so the completion check is evaluated by whoever holds the
		/// routine.
		/// </summary>
		public EditorCoroutine(IEnumerator routine, Func<bool> done)
		{
			Routine = routine;
			Done = done;
		}
		public IEnumerator Routine { get; private set; }
		public Func<bool> Done { get; private set; }
		public Action ContinueWith { get; private set; }
	}
}
