/// <summary>
/// When enabled, applies the subscription manager's current instant reward, then shows that reward
/// in the popup.
/// </summary>
public class SubscriptionInstantRewardPopup : RewardPopup
{
	public override void Enable()
	{
		base.Enable();
		Manager<SubscriptionManager>.Instance.InstantReward.CurrentReward.HandleReward();
		UpdateRewards(Manager<SubscriptionManager>.Instance.InstantReward.CurrentReward, true);
	}
}
