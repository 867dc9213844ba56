/*
 * Vouchers describe what a code grants, as a reward, a starter pack, an in-app purchase or a
 * subscription, and VoucherCodes are single codes with dates and a state. RedeemVoucher first
 * refuses codes already marked redeemed locally, then sends the code and device id to the server.
 * The reply builds a VoucherCode whose SetData works out its state, and Handle grants the voucher
 * only when that state is Active. Configured, generated, server-made and restored codes all go
 * into the manager's shared CurrentVoucherCodes set. Saving stores the text of each redeemed code
 * under its voucher ID, and loading turns that text back into redeemed VoucherCodes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// voucherType decides which field is used: reward, starterPackID, inAppPurchaseID or
/// subscriptionID. GetReward, BadgeCount and HandleReward switch on it and ignore the other fields.
/// </summary>
[System.Serializable]
public class Voucher
{
	public enum VoucherTypes
	{
		Reward,
		StarterPack,
		InAppPurchase,
		Subscription
	};

	#region Variables

	[SerializeField] VoucherTypes voucherType = default(VoucherTypes);
	[SerializeField] string id = string.Empty;
	[SerializeField] string title = string.Empty;
	[SerializeField] string description = string.Empty;

	[SerializeField] Reward reward = new Reward();
	[SerializeField] string starterPackID = string.Empty;
	[SerializeField] string inAppPurchaseID = string.Empty;
	[SerializeField] string subscriptionID = string.Empty;

    [SerializeField] Date startDate = new Date();
    [SerializeField] Date endDate = new Date();
	[SerializeField] int numberOfCodes = default(int);
    [SerializeField] bool endlessRedeemable = default(bool);
 	
	/// <summary>
	/// Holds the configured codes, plus redeemed codes restored from the save and
	/// endless-redeemable codes added by VoucherCode.SetData.
	/// </summary>
	[SerializeField] List<VoucherCode> voucherCodes = new List<VoucherCode>();
	/// <summary>
	/// Reused by GetList, which clears it on each call.
	/// </summary>
	ArrayList voucherCodeList = new ArrayList();

	Reward inAppPurchaseReward;

	#endregion

	#region Class

	public Voucher()
	{

	}

	/// <summary>
	/// The id is copied into the ID field of the given type. In-app purchase and subscription IDs
	/// get a fixed product prefix followed by the lower-cased id, so "Gems100" ends in ".gems100".
	/// A Reward voucher sets none of these fields.
	/// </summary>
	public Voucher(string _id, VoucherTypes _voucherType)
	{
		id = _id;
        voucherType = _voucherType;

		switch(voucherType)
		{
			case VoucherTypes.StarterPack:
				starterPackID = id;
			break;
			case VoucherTypes.InAppPurchase:
				inAppPurchaseID = "com.examplestudio.castawayparadise." + _id.ToLower();
			break;
            case VoucherTypes.Subscription:
                subscriptionID = "com.examplestudio.castawayparadise." + _id.ToLower();
            break;
		}
    }
 
    public string ID
    {
        set{ id = value; }
        get{ return id; }
    }
    public VoucherTypes VoucherType 
    { 
		set{ voucherType = value; }
        get{ return voucherType; } 
	}

	public string Title
	{
		set{ title = value; }
		get{ return title; }
	}
	public string Description
	{
		set{ description = value; }
		get{ return description; }
	}
	public Reward Reward
	{
		get{ return reward; }
	}
	public string StarterPackID
	{
		set{ starterPackID = value; }
		get{ return starterPackID; }
	}
	public string InAppPurchaseID
	{
		set{ inAppPurchaseID = value; }
		get{ return inAppPurchaseID; }
	}
	public string SubscriptionID
	{
		set{ subscriptionID = value; }
		get{ return subscriptionID; }
	}
    public int NumberOfCodes
    {
        set { numberOfCodes = value; }
        get { return numberOfCodes; }
    }
    public Date StartDate
    { 
        set{ startDate = value; } 
        get{ return startDate; } 
    }
    public Date EndDate 
    { 
        set{ endDate = value; } 
        get{ return endDate; } 
	}
    public bool EndlessRedeemable 
    { 
        set{ endlessRedeemable = value; } 
        get{ return endlessRedeemable; } 
    }

	public List<VoucherCode> VoucherCodes 
	{
		get{ return voucherCodes; } 
	}

	// Only in-app purchase rewards
	public Reward InAppPurchaseReward
	{ 
		get
		{ 
			// Built on the first read and then cached: gem and pearl products fill in
			// RewardedAmount, and any other product type caches an empty Reward. The lookup goes
			// by inAppPurchaseID, so this only has meaning for in-app purchase vouchers.
			if(inAppPurchaseReward == null)
			{	
				inAppPurchaseReward = new Reward();

				InAppPurchase voucherInAppPurchase = Manager<InAppPurchaseManager>.Instance.InAppPurchases[inAppPurchaseID];
				switch(voucherInAppPurchase.ProductType)
				{
					case InAppPurchase.ProductTypes.Gems: inAppPurchaseReward.GemReward = Manager<InAppPurchaseManager>.Instance.InAppPurchases[inAppPurchaseID].RewardedAmount; break;
					case InAppPurchase.ProductTypes.Pearls: inAppPurchaseReward.PearlReward = Manager<InAppPurchaseManager>.Instance.InAppPurchases[inAppPurchaseID].RewardedAmount; break;
				}
			}

			return inAppPurchaseReward; 
		} 
	}

	/// <summary>
	/// Only Reward and StarterPack vouchers report badges; in-app purchase and subscription
	/// vouchers give 0.
	/// </summary>
	public int BadgeCount
    {
        get
        {
            switch (voucherType)
            {
                case VoucherTypes.Reward: return reward.BadgeCount;
                case VoucherTypes.StarterPack: return Manager<StarterPackManager>.Instance.StarterPacks.Find(p => p.ID == starterPackID).Reward.BadgeCount;
            }

            return 0;
        }
    }

	#endregion

	#region Get/HandleReward

    /// <summary>
    /// A subscription voucher falls through to null, so callers must allow for it.
    /// </summary>
    public Reward GetReward()
    {
        switch(voucherType)
        {
            case VoucherTypes.Reward: return reward;
			case VoucherTypes.StarterPack: return Manager<StarterPackManager>.Instance.StarterPacks.Find(p => p.ID == starterPackID).Reward;
			case VoucherTypes.InAppPurchase: return InAppPurchaseReward;
        }

        return null;
    }

    /// <summary>
    /// Reward and starter pack vouchers grant their Reward directly, while in-app purchase and
    /// subscription vouchers go through their own managers' purchase handling.
    /// </summary>
    public void HandleReward()
	{
		switch(voucherType)
		{
			case VoucherTypes.Reward: reward.HandleReward(); break;
			case VoucherTypes.StarterPack: Manager<StarterPackManager>.Instance.StarterPacks.Find(p => p.ID == starterPackID).Reward.HandleReward(); break;
			case VoucherTypes.InAppPurchase: Manager<InAppPurchaseManager>.Instance.InAppPurchases[inAppPurchaseID].HandlePurchase(true, null, null); break;
            case VoucherTypes.Subscription: Manager<SubscriptionManager>.Instance.Subscriptions.Find((s)=>s.ID == subscriptionID).Purchase(true); break;
		}
	}

	#endregion

	#region Get/Set

    /// <summary>
    /// Encodes each code's GetData table to JSON, in list order.
    /// </summary>
    public string GetList()
    {
		voucherCodeList.Clear();

		for(int i = 0; i < voucherCodes.Count; i ++)
		{
			voucherCodeList.Set(i, voucherCodes[i].GetData());
		}

		return Prime31.Json.jsonEncode(voucherCodeList);
    }

    /// <summary>
    /// Takes only the text of codes marked redeemed; VoucherManager.GetData saves this list for
    /// each voucher.
    /// </summary>
    public ArrayList GetRedeemedList()
    {
		List<string> redeemedVouchers = new List<string>();
		voucherCodes.HandleAction(c=>c.IsRedeemed, c=>redeemedVouchers.Add(c.Code));
		return redeemedVouchers.ToArrayList();
    }

    /// <summary>
    /// Adds every entry as a redeemed code without checking for duplicates; VoucherManager.SetData
    /// filters them first.
    /// </summary>
    public void SetRedeemed(ArrayList list)
    {
		foreach(var data in list)
		{
			voucherCodes.Add(new VoucherCode(data.ToString()));
		}
    }

	#endregion
};

[System.Serializable]
public class VoucherCode
{
    /// <summary>
    /// Inactive is the default, and it stays when all of SetData's checks fail, for example when
    /// the start date is still ahead.
    /// </summary>
    public enum States
    {
        Inactive,
	    Active,
	    Expired,
	    Redeemed
    }

    #region Variables

    [SerializeField] string code = string.Empty;
    [SerializeField] Date startDate = new Date();
    [SerializeField] Date endDate = new Date();
    [SerializeField] bool endlessRedeemable = default(bool);
	
	/// <summary>
	/// isRedeemed marks a code for the saved redeemed list and for FindRedeemedCode, while state is
	/// what Handle acts on; the two are set separately.
	/// </summary>
	bool isRedeemed = default(bool);
    States state = default(States);
    string id = string.Empty;
    bool isSynchronized = default(bool);
 
    Hashtable voucherCodeData = new Hashtable();

	#endregion

	#region Class

	/// <summary>
	/// Generates a code of NumberOfCodeCharacters characters, passing the set of known codes to
	/// CodeGenerator, and registers the result so later codes avoid it. The end date has the same
	/// month and day as the start date, one year later.
	/// </summary>
	public VoucherCode()
    {
        code = CodeGenerator.Generate(Manager<VoucherManager>.Instance.NumberOfCodeCharacters, Manager<VoucherManager>.Instance.CurrentVoucherCodes);
        Manager<VoucherManager>.Instance.CurrentVoucherCodes.Add(code);

        startDate.SetDate(TimeData.Month(0), TimeData.Day(0), TimeData.Year(0));
        endDate.SetDate(TimeData.Month(0), TimeData.Day(0), TimeData.Year(0) + 1);
	}

    /// <summary>
    /// Copies month, day and year into this code's own Date objects instead of keeping the
    /// instances it was given.
    /// </summary>
    public VoucherCode(Date _startDate, Date _endDate, bool _endlessRedeemable = false)
    {
        code = CodeGenerator.Generate(Manager<VoucherManager>.Instance.NumberOfCodeCharacters, Manager<VoucherManager>.Instance.CurrentVoucherCodes);
        Manager<VoucherManager>.Instance.CurrentVoucherCodes.Add(code);

        startDate.SetDate(_startDate.Month, _startDate.Day, _startDate.Year);
        endDate.SetDate(_endDate.Month, _endDate.Day, _endDate.Year);
        endlessRedeemable = _endlessRedeemable;
	}

	// Constructor used by redeemed codes, which are stored in an endless-redeemable voucher
	public VoucherCode (string code)
	{
		// Unlike the other constructors, this one neither generates nor registers the code and
		// leaves the dates at their defaults; VoucherManager.SetData registers restored codes
		// itself.
		this.code = code;
		isRedeemed = true;
        state = States.Redeemed;
	}

    // new constructor that uses hashtable
    public VoucherCode(string _code, Hashtable _data)
    {
        // The code text comes from the player and is registered as known before SetData reads the
        // server's fields.
        code = _code;
        Manager<VoucherManager>.Instance.CurrentVoucherCodes.Add(code);
        SetData(_data);
    }

    public string Code
    {
        set { code = value; }
        get { return code; }
    }
    public Date StartDate
    {
        set { startDate = value; }
        get { return startDate; }
    }
    public Date EndDate
    {
        set { endDate = value; }
        get { return endDate; }
    }
    public bool EndlessRedeemable
    {
        set { endlessRedeemable = value; }
        get { return endlessRedeemable; }
    }
    public bool IsRedeemed
    {
        set { isRedeemed = value; }
        get { return isRedeemed; }
    }
	public States State
	{
		get{ return state; }
	}
    public string ID
    {
        get { return id; }
    }
	public bool IsSynchronized
	{
		get{ return isSynchronized; }
	}

    public void SetData(Hashtable data)
    {
        id = data.Get("voucher_id");
        startDate = new Date(data.Get("start_date"));
        endDate = new Date(data.Get("end_date"));
        endlessRedeemable = HandleData.StringToInt(0, data.Get("endless_redeemable")) == 1;

        // Redeemed wins over Expired, which wins over Active. The server's is_redeemed flag counts
        // only for codes that are not endless, so an endless code the server reports as redeemed
        // can still be Active here; only this player's local isRedeemed blocks it.
        if (isRedeemed || (!endlessRedeemable && HandleData.StringToInt(0, data.Get("is_redeemed")) == 1))
        {
            state = States.Redeemed;
        }
        else if (TimeData.IsHigherDate(TimeData.Date,endDate))
        {
            state = States.Expired;
        }
        else if (TimeData.IsWithinDates(startDate, endDate))
        {
            state = States.Active;
        }

        // if endless redeemable, the code is set to redeemed and added to the redeemed list of the given voucher
        if (endlessRedeemable)
        {
            // For endless codes this runs after the state is chosen, whatever that state is. The
            // code is marked redeemed before Handle runs, and it is added to its voucher's list
            // unless a code with the same text, compared without case, is already there.
            var voucher = Manager<VoucherManager>.Instance.Vouchers.Find(v=>v.ID == id);

            // if its in the list, it always is redeemed
            isRedeemed = true;

            if (voucher != null)
            {
                // add the voucher again if not already in list
                var redeemedVoucher = voucher.VoucherCodes.Find(v=>v.Code.ToUpper() == code.ToUpper());

                // add voucher to the list
                if (redeemedVoucher == null)
                {
                    voucher.VoucherCodes.Add(this);
                }
            }
        }

        isSynchronized = true;
	}

	/// <summary>
	/// One Hashtable per code is cleared and refilled on every call, so a caller holding an earlier
	/// result sees it change. State, id and isRedeemed are not written.
	/// </summary>
	public Hashtable GetData()
	{
		voucherCodeData.Clear();

		voucherCodeData.Set("Code", code);
		voucherCodeData.Set("StartDate", startDate.ToString());
		voucherCodeData.Set("EndDate", endDate.ToString());
		voucherCodeData.Set("Endless", endlessRedeemable ? 1 : 0);
		
		return voucherCodeData;
	}

	/// <summary>
	/// Only an Active code grants its voucher. Any other state shows a feedback message parsed from
	/// "Voucher" plus the state name, so Expired looks up VoucherExpired, with VoucherNotFound
	/// passed as the default.
	/// </summary>
	public void Handle()
	{
        // is valid
        if (state == States.Active)
		{
            var voucher = Manager<VoucherManager>.Instance.Vouchers.Find(v => v.ID == id);
            
            if (voucher != null)
            {
                voucher.HandleReward();
                
                // if endless, set any code in list to redeemed to prevent reusage
                if (endlessRedeemable)
                {
                    isRedeemed = true;
                }

                // no message for subscription vouchers
                if (voucher.VoucherType != Voucher.VoucherTypes.Subscription)
                {
                    ((VoucherRedeemedPopup)Manager<MenuManager>.Instance.Get<Popup>("VoucherRedeemedPopup")).Voucher = voucher;
                    Manager<MenuManager>.Instance.Set<Popup>("VoucherRedeemedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide, MenuManager.EnableTypes.Enable, false);
                }

                // close verifying thing if open
                if (Manager<MenuManager>.Instance.Get<Message>("ProgressMessage").Enabled)
                {
                    Manager<MenuManager>.Instance.Set<Message>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
                }
            }
            // catch ... should not happen!
            else
            {
                ((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(FeedbackMessage.MessageTypes.VoucherNotFound);
                Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
            }
		}
		else
		{
			((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(HandleData.StringToEnum<FeedbackMessage.MessageTypes>(FeedbackMessage.MessageTypes.VoucherNotFound, "Voucher" + state));
            Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        }
    }

	#endregion
};

/// <summary>
/// Holds the game's vouchers, redeems codes the player types through the game's server, hands out
/// vouchers refunded or gifted through Facebook, and saves the codes the player has redeemed so an
/// endlessly redeemable code works once per player.
/// </summary>
public class VoucherManager : Manager<VoucherManager>
{
	#region Variables

	[SerializeField] List<Voucher> vouchers = new List<Voucher>();
	[SerializeField] int numberOfCodeCharacters = 8;

	HashSet<string> currentVoucherCodes = new HashSet<string>();
	/// <summary>
	/// Maps a voucher ID to the list of its redeemed code texts, as read from or written to the
	/// "Redeemed" save key.
	/// </summary>
	Hashtable redeemedData = new Hashtable();

	#endregion

	#region Properties

	public List<Voucher> Vouchers
	{
		get{ return vouchers; }
	}

	/// <summary>
	/// The length of every voucher code.
	/// </summary>
	public int NumberOfCodeCharacters
	{
		get{ return numberOfCodeCharacters; }
	}

	/// <summary>
	/// Every code known to the game, so a newly generated code never repeats one.
	/// </summary>
	public HashSet<string> CurrentVoucherCodes
	{
		get{ return currentVoucherCodes; }
	}

	#endregion

	#region Class

	public override void Initialize()
	{
		base.Initialize();

		// Registers the server script under the RedeemVoucher key that CreateConnection uses
		// below.
		AddURL("RedeemVoucher", "redeem_voucher", ".php");

		// Adds every configured code to the known-code set.
		vouchers.HandleAction(v => v.VoucherCodes.HandleAction(c => currentVoucherCodes.Add(c.Code)));
	}

	#endregion

	#region Redeem

	/// <summary>
	/// Redeems a code: a code this player already redeemed is refused at once; otherwise the
	/// server answers with the code's voucher, dates and state, and VoucherCode.Handle grants the
	/// voucher or shows why it can't.
	/// </summary>
	public IEnumerator RedeemVoucher(string code)
	{
		// This check is local and ignores case. It only catches codes already marked redeemed,
		// such as endless codes from an earlier redemption that were restored from the save.
		if (FindRedeemedCode(code) != null)
		{
			ShowFeedback(FeedbackMessage.MessageTypes.VoucherRedeemed);
			yield break;
		}

		WWW www = CreateConnection("RedeemVoucher", new Dictionary<string, object>() {
			{ "code", code },
			{ "deviceid", SystemInfo.deviceUniqueIdentifier }
		});

		yield return www;

		if (HasError(www, "[RedeemVoucher]"))
		{
			ShowFeedback(FeedbackMessage.MessageTypes.NoConnection);
			yield break;
		}

		// An empty reply becomes an empty table, which fails the voucher_id check below.
		Hashtable data = string.IsNullOrEmpty(www.text) ? new Hashtable() : Prime31.Json.decode(www.text).ToHashtable();

		// The server sends nothing usable for an unknown code.
		if (data == null || string.IsNullOrEmpty(data.Get("voucher_id")))
		{
			ShowFeedback(FeedbackMessage.MessageTypes.VoucherNotFound);
			yield break;
		}

		new VoucherCode(code, data).Handle();

		// The save follows Handle whatever Handle decided, so an endless code marked redeemed in
		// SetData is stored even when its state was not Active.
		HandleData.SaveGame();
	}

	private VoucherCode FindRedeemedCode(string code)
	{
		foreach (Voucher voucher in vouchers)
		{
			// Returns the first match, in voucher order.
			VoucherCode voucherCode = voucher.VoucherCodes.Find(c => c.IsRedeemed && string.Equals(c.Code, code, System.StringComparison.OrdinalIgnoreCase));
			if (voucherCode != null)
				return voucherCode;
		}

		return null;
	}

	private void ShowFeedback(FeedbackMessage.MessageTypes messageType)
	{
		((FeedbackMessage)Manager<MenuManager>.Instance.Get<Message>("FeedbackMessage")).UpdateMessage(messageType);
		Manager<MenuManager>.Instance.Set<Message>("FeedbackMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
	}

	#endregion

	#region Refund

	/// <summary>
	/// Grants the vouchers with the given ids, as sent to the player through Facebook requests; the
	/// last one that has a reward to show opens VoucherRedeemedPopup. Unknown ids are skipped.
	/// </summary>
	public void HandleRefund(List<string> voucherIds)
	{
		if (voucherIds == null || voucherIds.IsEmpty())
			return;

		Voucher shownVoucher = null;

		foreach (string voucherId in voucherIds)
		{
			Voucher voucher = vouchers.Find(v => v.ID == voucherId);
			if (voucher == null)
			{
				Debug.LogWarning(string.Format("[VoucherManager] Refund voucher with id={0} does not exist.", voucherId));
				continue;
			}

			voucher.HandleReward();

			if (voucher.VoucherType != Voucher.VoucherTypes.Subscription)
				shownVoucher = voucher;
		}

		if (shownVoucher != null)
		{
			((VoucherRedeemedPopup)Manager<MenuManager>.Instance.Get<Popup>("VoucherRedeemedPopup")).Voucher = shownVoucher;
			Manager<MenuManager>.Instance.Set<Popup>("VoucherRedeemedPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Hide, MenuManager.EnableTypes.Enable, false);
		}

		// One save covers all the grants; a null or empty list returns before reaching it.
		HandleData.SaveGame();
	}

	#endregion

	#region Get/Set

	/// <summary>
	/// Restores the redeemed codes of each voucher, skipping codes the voucher already holds.
	/// </summary>
	protected override void SetData()
	{
		redeemedData = saveData.GetHashtable("Redeemed");

		foreach (Voucher voucher in vouchers)
		{
			ArrayList newCodes = new ArrayList();

			foreach (object code in redeemedData.GetArrayList(voucher.ID))
			{
				string codeText = code.ToString();
				// The check against codes the voucher already holds is exact and case-sensitive,
				// while newCodes stops the same text from being added twice from the save.
				if (voucher.VoucherCodes.Find(c => c.Code == codeText) == null && !newCodes.Contains(codeText))
					newCodes.Add(codeText);

				// Every saved code is registered as known, including codes the voucher already
				// held.
				currentVoucherCodes.Add(codeText);
			}

			voucher.SetRedeemed(newCodes);
		}
	}

	public override void GetData(Hashtable data)
	{
		// Rebuilt on every save, so a voucher with no redeemed codes gets no key, and when there
		// are none at all "Redeemed" is not written. Example: voucher A with codes X and Y
		// redeemed gives Redeemed = { A: [X, Y] }.
		redeemedData = new Hashtable();

		foreach (Voucher voucher in vouchers)
		{
			ArrayList redeemed = voucher.GetRedeemedList();
			redeemedData.SetIf(voucher.ID, redeemed, redeemed.IsFilled());
		}

		saveData.SetIf("Redeemed", redeemedData, redeemedData.IsFilled());

		base.GetData(data);
	}

	#endregion
}
