// Stand-in for Steamworks.NET's SteamAPI: whether the Steam client runs, and the callback pump that
// delivers callbacks and call results. Steam does not run here unless a test starts it
// (SteamTestHooks).
using System;
using System.Collections.Generic;

namespace Steamworks
{
	/// <summary>
	/// Entry point of the Steam client API. Callbacks and call results are queued while Steam runs
	/// and delivered by RunCallbacks, as the Steam client delivers them from its pump.
	/// </summary>
	public static class SteamAPI
	{
		internal static bool running;
		internal static AppId_t appId;

		private static ulong lastCall;
		private static readonly List<object> queuedCallbacks = new List<object>();
		private static readonly List<KeyValuePair<ulong, object>> completedCalls = new List<KeyValuePair<ulong, object>>();
		private static readonly Dictionary<ulong, Action<object>> awaitedCalls = new Dictionary<ulong, Action<object>>();
		private static readonly List<Action<object>> callbackHandlers = new List<Action<object>>();

		/// <summary>
		/// Connects to the Steam client; fails when the client is not running.
		/// </summary>
		public static bool Init()
		{
			return running;
		}

		/// <summary>
		/// Delivers the queued callbacks to every registered Callback of their type, then the
		/// finished calls to the CallResult set on them. Nothing is delivered while Steam is not
		/// running.
		/// </summary>
		public static void RunCallbacks()
		{
			if (!running)
			{
				return;
			}

			object[] callbacks = queuedCallbacks.ToArray();
			queuedCallbacks.Clear();
			foreach (object callback in callbacks)
			{
				foreach (Action<object> handler in callbackHandlers.ToArray())
				{
					handler(callback);
				}
			}

			KeyValuePair<ulong, object>[] calls = completedCalls.ToArray();
			completedCalls.Clear();
			foreach (KeyValuePair<ulong, object> call in calls)
			{
				Action<object> handler;
				if (awaitedCalls.TryGetValue(call.Key, out handler))
				{
					awaitedCalls.Remove(call.Key);
					handler(call.Value);
				}
			}
		}

		/// <summary>
		/// Queues a callback from the client; it is lost when Steam is not running.
		/// </summary>
		internal static void Post(object callback)
		{
			if (running)
			{
				queuedCallbacks.Add(callback);
			}
		}

		/// <summary>
		/// Starts an asynchronous call whose result is already known and returns its handle. When
		/// Steam is not running the call is not made and the invalid handle comes back.
		/// </summary>
		internal static SteamAPICall_t Call(object result)
		{
			if (!running)
			{
				return new SteamAPICall_t(0);
			}

			lastCall++;
			completedCalls.Add(new KeyValuePair<ulong, object>(lastCall, result));
			return new SteamAPICall_t(lastCall);
		}

		internal static void Await(SteamAPICall_t call, Action<object> handler)
		{
			if (call.m_SteamAPICall != 0)
			{
				awaitedCalls[call.m_SteamAPICall] = handler;
			}
		}

		internal static void Register(Action<object> handler)
		{
			callbackHandlers.Add(handler);
		}

		/// <summary>
		/// Stops the client and forgets every queued callback, pending call and registration.
		/// </summary>
		internal static void Reset()
		{
			running = false;
			appId = new AppId_t(0);
			queuedCallbacks.Clear();
			completedCalls.Clear();
			awaitedCalls.Clear();
			callbackHandlers.Clear();
		}
	}
}
