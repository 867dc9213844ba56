/// <summary>
/// Invites the player to connect to Facebook and, when a register voucher exists, shows its pearl
/// reward on the login reward title. Each showing is reported to analytics. Connect starts a login
/// with all permissions and no callbacks. Closing reports a denial, then either returns to the
/// recorded previous popup and clears that record, or closes normally when none is recorded.
/// </summary>
public class FacebookConnectPopup : Popup
{
	private LocalizedObject rewardLocalizedObject;

	protected override void Initialize ()
	{
		base.Initialize ();
		rewardLocalizedObject = cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Features/LoginReward/Title").GetComponent<LocalizedObject>();
	}

	public override void Enable ()
	{
		base.Enable ();
		UpdateReward();
		Manager<AnalyticsManager>.Instance.FacebookPopupSeen();
	}

	private void UpdateReward()
	{
		Voucher voucher = Manager<FacebookManager>.Instance.RegisterRewardVoucher;
		
		if (voucher != null)
		{
			rewardLocalizedObject.UpdateLabel(string.Empty, voucher.Reward.PearlReward);
		}
	}

	public void Connect()
	{
		Manager<FacebookManager>.Instance.Login(FacebookManager.RequestPermissionType.All, null, null);
		Manager<AnalyticsManager>.Instance.FacebookConnected();
	}

	public override void Close ()
	{
		Manager<AnalyticsManager>.Instance.FacebookDenied();
		
		if (Manager<MenuManager>.Instance.Popups.Previous != null)
		{
			Manager<MenuManager>.Instance.Set<Popup>(Manager<MenuManager>.Instance.Popups.Previous.GetType().ToString(), MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Show, false);
			Manager<MenuManager>.Instance.Popups.Previous = null;
		}
		else
		{
			base.Close();
		}
	}
}
