using System.Collections;

/// <summary>
/// An invite the player sent to a friend, with the gift it promised. Once the friend plays the
/// game too, CreateRequest turns it into an Invite request that hands the player that gift.
/// </summary>
public class FBInvite
{
	private string userId;
	private FBRequest.ObjectTypes objectType;
	private int amount;
	private string targetId;
	private string pictureUrl;

	/// <summary>
	/// Creates an invite just sent.
	/// </summary>
	/// <param name="userId">The invited friend's Facebook ID.</param>
	/// <param name="objectType">The type of the promised gift.</param>
	/// <param name="amount">How many of it.</param>
	/// <param name="targetId">The item ID of an item gift.</param>
	/// <param name="pictureUrl">The friend's picture URL, which stays the same where the ID of an
	/// invitable friend does not.</param>
	public FBInvite(string userId, FBRequest.ObjectTypes objectType, int amount, string targetId, string pictureUrl)
	{
		this.userId = userId;
		this.objectType = objectType;
		this.amount = amount;
		this.targetId = targetId;
		this.pictureUrl = pictureUrl;
	}

	/// <summary>
	/// Restores an invite from its save data.
	/// </summary>
	public FBInvite(Hashtable data)
	{
		this.userId = data.Get("UserId");
		this.objectType = (FBRequest.ObjectTypes)HandleData.StringToInt(0, data.Get("ObjectType"));
		this.amount = HandleData.StringToInt(0, data.Get("Amount"));
		this.targetId = data.Get("TargetId");
		this.pictureUrl = data.Get("PictureUrl");
	}

	/// <summary>
	/// Gets the invited friend's Facebook ID.
	/// </summary>
	public string UserId
	{
		get { return this.userId; }
	}

	/// <summary>
	/// Gets whether this invite went to the user, found by ID or by picture URL.
	/// </summary>
	public bool IsInvited(FBUser user)
	{
		return user != null && (user.ProfileID == this.userId || (!string.IsNullOrEmpty(this.pictureUrl) && user.PictureUrl == this.pictureUrl));
	}

	/// <summary>
	/// Creates the Invite request, from the invited friend, that hands out the promised gift.
	/// </summary>
	public FBRequest CreateRequest(FBUser user)
	{
		FBRequest request = new FBRequest();
		request.ID = this.userId;
		request.FromID = this.userId;
		request.FromName = user.DisplayName;
		request.RequestType = FBRequest.RequestTypes.Invite;
		request.IsInvite = true;
		request.ObjectType = this.objectType;
		request.Amount = this.amount;
		request.Item = this.targetId;
		return request;
	}

	/// <summary>
	/// Gets the invite as save data.
	/// </summary>
	public Hashtable GetData()
	{
		Hashtable data = new Hashtable();
		data.Set("UserId", this.userId);
		data.Set("ObjectType", (int)this.objectType);
		data.Set("Amount", this.amount);
		data.SetIf("TargetId", this.targetId, !string.IsNullOrEmpty(this.targetId));
		data.SetIf("PictureUrl", this.pictureUrl, !string.IsNullOrEmpty(this.pictureUrl));
		return data;
	}
}
