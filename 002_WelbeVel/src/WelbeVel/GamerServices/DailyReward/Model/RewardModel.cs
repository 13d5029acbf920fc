namespace WelbeVel.GamerServices.DailyReward.Model
{
    /// <summary>
    /// A day's reward as the daily reward view shows it: what it is and how much.
    /// </summary>
    public class RewardModel : IRewardModel
    {
        public string Name { get; set; }

        public int Amount { get; set; }
    }
}
