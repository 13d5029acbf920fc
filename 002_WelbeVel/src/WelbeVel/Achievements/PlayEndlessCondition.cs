/*
 * PlayEndlessCondition counts cleared waves while a battle map is active. The target is the
 * current tier's Amount, or 0 when the tier holds other data.
 */
namespace WelbeVel.Achievements
{
    public class PlayEndlessCondition : AchievementCondition
    {

        public override int MaxAmount
        {
            get
            {
                var dd = AchievementData.GetAchievementCondition(CurrentStar);
                var data = dd as PlayEndlessData;
                if (data != null)
                {
                    return data.Amount;
                }
                return 0;
            }
        }

        public override void OnEnterBattleMap()
        {
            // The handler is attached only for the battle map and detached in OnDisableBattleMap.
            EventManager.OnWaveClear += OnWaveComplete;
        }

        public override void OnDisableBattleMap()
        {
            EventManager.OnWaveClear -= OnWaveComplete;
        }

        /// <summary>
        /// Each cleared wave adds one, and the wave number is ignored.
        /// </summary>
        protected virtual void OnWaveComplete(int wave)
        {
            currentAmount++;
            UpdateCondition();
        }
    }
}
