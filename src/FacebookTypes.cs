using System;


/// <summary>
/// Fields are private and serialized with getters only, so values come from serialized data.
/// </summary>
[Serializable]
public class FBMessage
{
	/// <summary>
	/// Request Message String ID.
	/// </summary>
	[UnityEngine.SerializeField]
	string id = string.Empty;
	
	/// <summary>
	/// Text of the notification message. No macro replacement is performed (must be done manually when input value).
	/// </summary>
	[UnityEngine.SerializeField]
	string message = String.Empty;
	
	/// <summary>
	/// Gets Message String ID.
	/// </summary>
	public string ID {
		get { return id; }
	}
	
	/// <summary>
	/// Gets text Message.
	/// </summary>
	public string Message {
		get { return message; }
	}
	
	/// <summary>
	/// Gets text Message in current language. 
	/// </summary>
	/// <value>The localized message.</value>
	public string LocalizedMessage {
		// This is evaluated on every read, so it follows the current language. The id and
		// "MESSAGE" select the entry. No macro replacement happens here either.
		get { return Manager<LocalizationManager>.Instance.FindLocalizedObject("Managers/FacebookManager", id, "MESSAGE", message); }
	}
}

/// <summary>
/// Unlike FBMessage, this class is not marked Serializable. Every property is a plain pass-through
/// with no validation.
/// </summary>
public class FBRequest
{
	/// <summary>
	/// Member order fixes the underlying values, starting at Ask = 0. Reordering changes any value
	/// stored as an integer.
	/// </summary>
	public enum RequestTypes {
		Ask,
		Send,
		Invite,
		Ignore
	};

	/// <summary>
	/// The same applies here: SpeedUp is 0, and reordering shifts the stored values.
	/// </summary>
	public enum ObjectTypes {
		SpeedUp,
		Item,
		Voucher,
		Pearls,
		Gems
	};
	
	/// <summary>
	/// Facebook Request Unique ID.
	/// </summary>
	string id;
	
	/// <summary>
	/// Application Name ID - From where request was done.
	/// </summary>
	string applicationName;
	
	/// <summary>
	/// Application Namespace ID - From where request was done.
	/// </summary>
	string applicationNamespace;
	
	/// <summary>
	/// Application Facebook ID - From where request was done.
	/// </summary>
	string applicationID;
	
	/// <summary>
	/// From name.
	/// </summary>
	string fromName;
	
	/// <summary>
	/// From Facebook ID.
	/// </summary>
	string fromID;
	
	/// <summary>
	/// Message.
	/// </summary>
	string message;
	
	/// <summary>
	/// Timestamp.
	/// </summary>
	string createdTime;
	
	/// <summary>
	/// Native Data Message containing target object ID, application ID and request type.
	/// </summary>
	string data;

	/// <summary>
	/// Item name.
	/// </summary>
	string item;

	/// <summary>
	/// Voucher name.
	/// </summary>
	string voucher;

	/// <summary>
	/// Amount.
	/// </summary>
	int amount;

	/// <summary>
	/// Type of the Request (Invite/Ask).
	/// </summary>
	bool isInvite;

	/// <summary>
	/// Unset enum fields hold their first member, Ask and SpeedUp.
	/// </summary>
	RequestTypes requestType;
	ObjectTypes objectType;
	
	public string ID { get { return id; } set { id = value; } }
	public string ApplicationName { get { return applicationName; } set { applicationName = value; } }
	public string ApplicationNamespace { get { return applicationNamespace; } set { applicationNamespace = value; } }
	public string ApplicationID { get { return applicationID; } set { applicationID = value; } }
	public string FromName { get { return fromName; } set { fromName = value; } }
	public string FromID { get { return fromID; } set { fromID = value; } }
	public string Message { get { return message; } set { message = value; } }
	/// <summary>
	/// Kept as the raw string. No time parsing happens here.
	/// </summary>
	public string CreatedTime { get { return createdTime; } set { createdTime = value; } }
	public string Data { get { return data; } set { data = value; } }
	public string Item { get { return item; } set { item = value; } }
	public string Voucher { get { return voucher; } set { voucher = value; } }
	/// <summary>
	/// Defaults to 0, and any value, negative included, is accepted.
	/// </summary>
	public int Amount { get { return amount; } set { amount = value; } }

	/// <summary>
	/// IsInvite and RequestType are stored separately. Nothing here keeps them in agreement when
	/// either one is set.
	/// </summary>
	public bool IsInvite { get { return isInvite; } set { isInvite = value; } }
	public RequestTypes RequestType { get { return requestType; } set { requestType = value; } }
	public ObjectTypes ObjectType { get { return objectType; } set { objectType = value; } }
}
