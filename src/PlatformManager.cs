/*
 * On Awake, reads the build profile's platform and store type and instantiates the matching
 * store-specific prefab, parenting each created object under this singleton's transform. Android
 * builds also start push notifications, unless the device model contains "Amazon".
 */
using UnityEngine;
using System;


public class PlatformManager : SA_Singleton<PlatformManager> 
{
	[SerializeField] private GameObject steamPrefab;
	[SerializeField] private GameObject amazonPrefab;
	[SerializeField] private GameObject googlePrefab;

	bool initialized;

	void Awake()
	{
		if(BuildProfile.Instance.Platform == BuildProfile.BuildPlatform.Android) {
			InititializeAndroidComponents();
		}

		// This check is separate from the Android one, so a Steam store type spawns the Steam
		// prefab on any platform.
		if(BuildProfile.Instance.StoreVersion == BuildProfile.StoreType.Steam) {
			InitializeSteamComponents();
		}
	}

	void Start()
	{

	}

	private void InitializeSteamComponents() {

		GameObject comp = Instantiate(steamPrefab) as GameObject;
		
		if (comp != null) {
			comp.transform.parent = transform;
		}
	}

	private void InititializeAndroidComponents() {

		if(!IsKindle()) {

			// Initialize Push Notifications
			GoogleCloudMessageService.instance.InitParsePushNotifications();
		}

		GameObject comp = null;

		// Store types other than Amazon and GooglePlay leave comp null, so nothing is created or
		// parented.
		switch(BuildProfile.Instance.StoreVersion) {

			case BuildProfile.StoreType.Amazon : {
				comp = Instantiate(amazonPrefab) as GameObject;
				break;
			}

			case BuildProfile.StoreType.GooglePlay : {
				comp = Instantiate(googlePrefab) as GameObject;
				break;
			}

			default : break;
		}

		if (comp != null) {
			comp.transform.parent = transform;
		}
	}

	public bool IsKindle() {
		return SystemInfo.deviceModel.Contains("Amazon");
	}
}
