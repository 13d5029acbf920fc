namespace WelbeVel.GamerServices.DailyReward.Model
{
    /// <summary>
    /// Specifies the type of the reward.
    /// </summary>
    public enum RewardType
    {
        /// <summary>
        /// The reward is money.
        /// </summary>
        Money,
        
        /// <summary>
        /// The reward is gold.
        /// </summary>
        Gold,

        /// <summary>
        /// The reward is ship1.
        /// </summary>
        Ship1,

        /// <summary>
        /// The reward is gems.
        /// </summary>
        Gems
    }
}
