namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Friends referred; the target is ReferToFriendData.Amount. The game holds no referral code, so nothing reports a referral and progress stays where it is.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ReferToFriendCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as ReferToFriendData;
                return data != null ? data.Amount : 0;
            }
        }
    }
}
