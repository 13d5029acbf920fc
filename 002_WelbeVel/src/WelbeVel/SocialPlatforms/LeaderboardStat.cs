/*
 * Keeps the best score a stat has seen, where Order decides whether higher or lower counts as
 * best.
 */
using UnityEngine;

namespace WelbeVel.SocialPlatforms
{
    [System.Serializable]
    public class LeaderboardStat
    {
        public string Name;
        [field: SerializeField] public long Score { get; private set; }
        public LeaderboardOrder Order;

        public void SetScore(long score)
        {
            switch (Order)
            {
                case LeaderboardOrder.HigherIsBetter:
                    Score = score > Score ? score : Score;
                    break;
                case LeaderboardOrder.LowerIsBetter:
                    // Zero counts as no score yet, so the first value is taken: from 0,
                    // SetScore(50) gives 50, then SetScore(70) keeps 50 and SetScore(30) gives 30.
                    Score = Score == 0 || score < Score ? score : Score;
                    break;
            }
        }
    }
}
