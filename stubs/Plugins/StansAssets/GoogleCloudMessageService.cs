// Stand-in for Stan's Assets' Android Native GoogleCloudMessageService (Google Cloud Messaging push).
// Google Play services are not here, so no device registers for push.
using UnityEngine;

/// <summary>
/// Push notifications through Google Cloud Messaging.
/// </summary>
public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
	/// <summary>
	/// Starts Parse push notifications on the device; nothing registers here, and the request is
	/// logged.
	/// </summary>
	public void InitParsePushNotifications()
	{
		Debug.Log("[GoogleCloudMessageService] InitParsePushNotifications: Google Play services are not available, not registered for push.");
	}
}
