/// <summary>
/// Shows the weekly reward set through WeeklyReward, which must be set before Enable reads it; on
/// closing, the subscription manager handles weekly rewards.
/// </summary>
public class SubscriptionWeeklyRewardPopup : RewardPopup
{
	private SubscriptionWeeklyReward weeklyReward;

	public SubscriptionWeeklyReward WeeklyReward
	{
		set
		{
			weeklyReward = value;
		}
	}

	public override void Enable()
	{
		base.Enable();
		UpdateRewards(weeklyReward.Reward, true);
	}

	public override void Close()
	{
		base.Close();
		Manager<SubscriptionManager>.Instance.WeeklyRewards.HandleWeeklyReward();
	}
}
