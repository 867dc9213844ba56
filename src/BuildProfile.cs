/*
 * A Unity asset of build settings, reached through Instance, which loads
 * "BuildPlayer/BuildProfile" from Resources on first use and caches it in a static field. Most
 * settings are serialized fields behind read-only getters. The zoom values and VersionCode are
 * derived when read, and GetVersionData packs the identifying fields into a string-keyed
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class BuildProfile : ScriptableObject {

	/// <summary>
	/// Each store has its own bit, so stores combine with |: AppStore | GooglePlay is 1 + 4 = 5,
	/// and ToString on that value gives "AppStore, GooglePlay".
	/// </summary>
	[FlagsAttribute]
	public enum StoreType {
		AppStore = 1 << 0,
		Amazon = 1 << 1,
		GooglePlay = 1 << 2,
		FacebookCanvas = 1 << 3,
		Steam = 1 << 4
	}
	
	public enum BuildPlatform {
		Android,
		iOS,
		Mac,
		Windows,
		Web
	}
	
	public enum BuildType {
		Development,
		Production,
		None
	}

	private const int subversionStartRevision = 4200;
	private const int majorRevision = 2;

	[SerializeField]
	private bool macAppStoreValidation;
	/// <summary>
	/// A new asset starts at subversionStartRevision (4200); after that the serialized value is
	/// used.
	/// </summary>
	[SerializeField]
	private int subversionRevision = subversionStartRevision;
	[SerializeField]
	private string versionNumber;
	[SerializeField]
	private int steamAppId;

	[SerializeField]
	private Vector3 zooming = new Vector3(1f, 1f, 1f);
	
	[SerializeField]
	private string profileGuid;
	
	[SerializeField]
	private string profileName;

	/// <summary>
	/// These are not serialized, so they start at zero on each load, and their getters seed them
	/// from zooming.z.
	/// </summary>
	private float currentZooming;
	private float targetZooming;
	
	[SerializeField]
	private bool persistantConnection;
	
	[SerializeField]
	private int columnID;

	[SerializeField]
	private StoreType storeVersion = StoreType.AppStore;
	
	[SerializeField]
	private string productName = "Castaway Paradise";
	
	[SerializeField]
	private BuildType buildVersion = BuildType.Development;

	[SerializeField]
	private BuildPlatform platform = BuildPlatform.iOS;

	[SerializeField]
	private string uid = string.Empty;
	
	[SerializeField]
	private bool facebookActive;
	[SerializeField]
	private bool leaderboardsActive;
	[SerializeField]
	private bool speedupsActive;
	[SerializeField]
	private bool pearlsActive;
	[SerializeField]
	private bool handleData;
	[SerializeField]
	private bool loadLastData;
	[SerializeField]
	private bool startTutorial;
	[SerializeField]
	private bool handleDebugging;
	[SerializeField]
	private bool allPacksUnlocked;
	[SerializeField]
	private bool staminaEnabled;
	[SerializeField]
	private bool instantEvolve;
	[SerializeField]
	private bool structuresUnlocked;
	[SerializeField]
	private bool structuresUpgraded;
	[SerializeField]
	private bool cheatsEnabled;
	[SerializeField]
	private bool advertisementsEnabled;

	public BuildProfile(string profileName) {
		this.profileName = profileName;
	}

	/// <summary>
	/// Reads every value from Instance rather than from this object, so calling it on any other
	/// profile still reports the loaded asset's platform, store, build type and uid, with the enums
	/// given by name.
	/// </summary>
	public Dictionary<string, object> GetVersionData() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("platform", Instance.platform.ToString());
		data.Add("storeVersion", Instance.storeVersion.ToString());
		data.Add("buildVersion", Instance.buildVersion.ToString());
		data.Add("uid", Instance.uid);
			
		return data;
	}
	
	private static BuildProfile instance;

	public static BuildProfile Instance {
		get {
			// Resources.Load returns null when no asset exists at the path, so the load is retried
			// on every access until one is found.
			if(instance == null) {
				instance = Resources.Load<BuildProfile>("BuildPlayer/BuildProfile");
			}
			
			return instance;
		}
	}
	
	public bool MacAppStoreValidation {
		get { return macAppStoreValidation; }
		set {
			if(macAppStoreValidation != value) {
				macAppStoreValidation = value;
			}
		}
	}
	
	public int SubversionRevision {
		get { return subversionRevision; }
	}
	
	public string VersionNumber {
		get { return versionNumber; }
	}

	public int SteamAppId {
		get { return steamAppId; }
	}

	public string ProfileGuid {
		get { return profileGuid; }
	}
	
	public string ProfileName {
		get { return profileName; }
	}
	
	public Vector3 Zooming {
		get {
			// A serialized zero vector is replaced by Vector3.one here, and the field keeps the
			// replacement.
			if(zooming == Vector3.zero) {
				zooming = Vector3.one;
			}
			
			return zooming;
		}
	}
	
	public float CurrentZooming {
		get {
			// Seeds from the raw zooming field, not from Zooming, so a zero vector gives 0 here
			// unless Zooming has already been read and has corrected the field.
			if(currentZooming.IsNeutral()) {
				currentZooming = zooming.z;
			}
			
			return currentZooming;
		}
		set {
			currentZooming = value;
		}
	}
	
	public float TargetZooming {
		get {
			if(targetZooming.IsNeutral()) {
				targetZooming = zooming.z;
			}
			
			return targetZooming;
		}
		set {
			targetZooming = value;
		}
	}
	
	
	public bool PersistantConnection { get { return persistantConnection; } }
	
	public int ColumnID { get { return columnID; } }
	public StoreType StoreVersion { get { return storeVersion; } }
	
	public string ProductName { get { return productName; } }
	
	public BuildType BuildVersion { get { return buildVersion; } }
	public BuildPlatform Platform { get { return platform; } }
	
	public string Uid { get { return uid; } }

	public bool FacebookActive { get { return facebookActive; } }
	public bool LeaderboardsActive { get { return leaderboardsActive; } }
	public bool SpeedupsActive { get { return speedupsActive; } }
	public bool PearlsActive { get { return pearlsActive; } }
	
	public bool HandleData { get { return handleData; } }
	public bool LoadLastData { get { return loadLastData; } }
	public bool StartTutorial { get { return startTutorial; } }
	public bool HandleDebugging { get { return handleDebugging; } }
	
	public bool AllPacksUnlocked { get { return allPacksUnlocked; } }
	public bool StaminaEnabled { get { return staminaEnabled; } }
	public bool InstantEvolve { get { return instantEvolve; } }
	public bool StructuresUnlocked { get { return structuresUnlocked; } }
	public bool StructuresUpgraded { get { return structuresUpgraded; } }
	public bool CheatsEnabled { get { return cheatsEnabled; } }
	
	public bool AdvertisementsEnabled { get { return advertisementsEnabled; } }

	public int VersionCode {
		get {
			// Strips every non-digit and parses the rest: "1.4.2" becomes "142" and so 142.
			Regex regex = new Regex("[^0-9]");
			int versionCode;
			// When parsing fails, as for an empty result or more digits than an int can hold,
			// TryParse leaves versionCode at 0. A null versionNumber makes Replace throw
			// ArgumentNullException.
			int.TryParse(regex.Replace(versionNumber, string.Empty), out versionCode);
			
			return versionCode;
		}
	}
}
