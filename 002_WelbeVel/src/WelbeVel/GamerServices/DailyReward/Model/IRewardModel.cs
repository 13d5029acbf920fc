namespace WelbeVel.GamerServices.DailyReward.Model
{
    /// <summary>
    /// Pairs a reward's name with its amount.
    /// </summary>
    public interface IRewardModel
    {
        /// <summary>
        /// Name of the reward.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Amount of the reward.
        /// </summary>
        int Amount { get; set; }
    }
}
