namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Gold earned by trading goods at the market; the target is MoneyTradingData.Amount. The game holds no market sale code yet (MarketManager is empty), so nothing reports a sale and progress stays where it is.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MoneyTradingCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as MoneyTradingData;
                return data != null ? data.Amount : 0;
            }
        }
    }
}
