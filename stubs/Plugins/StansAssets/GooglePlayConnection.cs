// Stand-in for Stan's Assets' Android Native GooglePlayConnection. Google Play services are not
// here, so the connection is never made.
/// <summary>
/// The connection to Google Play services.
/// </summary>
public static class GooglePlayConnection
{
	/// <summary>
	/// The connection's state: disconnected, since nothing can connect here.
	/// </summary>
	public static GPConnectionState state
	{
		get { return GPConnectionState.STATE_DISCONNECTED; }
	}
}
