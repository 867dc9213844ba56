// Stand-in for Steamworks.NET's Callback<T> and CallResult<T>: handlers that SteamAPI.RunCallbacks
// calls with the callbacks and call results Steam sends.
namespace Steamworks
{
	/// <summary>
	/// Receives every callback of type T that Steam sends, for as long as the program runs.
	/// </summary>
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private readonly DispatchDelegate func;

		private Callback(DispatchDelegate func)
		{
			this.func = func;
			SteamAPI.Register(this.Dispatch);
		}

		/// <summary>
		/// Registers func for the callbacks of type T.
		/// </summary>
		public static Callback<T> Create(DispatchDelegate func)
		{
			return new Callback<T>(func);
		}

		private void Dispatch(object param)
		{
			if (param is T)
			{
				this.func((T)param);
			}
		}
	}

	/// <summary>
	/// Receives the result of one asynchronous Steam call, once the call is set on it.
	/// </summary>
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		private APIDispatchDelegate func;

		public CallResult(APIDispatchDelegate func = null)
		{
			this.func = func;
		}

		/// <summary>
		/// Waits for the call's result; an invalid handle (a call Steam did not take) never
		/// answers.
		/// </summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null)
			{
				this.func = func;
			}

			SteamAPI.Await(hAPICall, this.Dispatch);
		}

		private void Dispatch(object param)
		{
			if (this.func != null && param is T)
			{
				this.func((T)param, false);
			}
		}
	}
}
