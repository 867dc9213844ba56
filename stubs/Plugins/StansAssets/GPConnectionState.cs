// Stand-in for Stan's Assets' Android Native GPConnectionState: states of the Google Play
// services connection.
/// <summary>
/// State of the connection to Google Play services.
/// </summary>
public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}
