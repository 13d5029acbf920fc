/*
 * Reward states None (0), Locked, UnLocked and Collected; here UnLocked is 2.
 */
namespace WelbeVel.DailyReward
{
	public enum RewardState
	{
		None,
		Locked,
		UnLocked,
		Collected
	}
}
