/*
 * BeaconsPresentsData is the inspector data for one beacons-presents tier: a target amount, a
 * treasure hunt type and a localized description. It creates a BeaconsPresentsCondition to track
 * progress.
 */
namespace WelbeVel.Achievements
{
    using UnityEngine;

    [System.Serializable]
    public class BeaconsPresentsData : AchievementConditionData
    {
        [Header("Beacons Presents")]
        public int Amount;
        public TreasureHuntType Type;

        public override string Description
        {
            get
            {

                // The {x} placeholder takes Amount, so Amount 3 shows 3. Type does not appear in
                // the text.
                return I2.Loc.ScriptLocalization.Get("Achievements/Beacons presents").Replace("{x}", Amount.ToString());
            }
        }

        public override AchievementCondition GetNewAchievementCondition()
        {
            return new BeaconsPresentsCondition();
        }
    }
}
