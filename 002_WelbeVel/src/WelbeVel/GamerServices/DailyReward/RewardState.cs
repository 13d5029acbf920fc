/*
 * Reward states Locked (0), Unlocked and Current, unlike the other RewardState enums.
 */
namespace WelbeVel.GamerServices.DailyReward
{
	public enum RewardState
	{
		Locked,
		Unlocked,
		Current
	}
}
