namespace WelbeVel.Endless
{
	/// <summary>
	/// Current comes before UnLocked, so UnLocked is 3 here but 2 in
	/// WelbeVel.DailyReward.RewardState.
	/// </summary>
	public enum RewardState
	{
		None,
		Locked,
		Current,
		UnLocked,
		Collected
	}
}
