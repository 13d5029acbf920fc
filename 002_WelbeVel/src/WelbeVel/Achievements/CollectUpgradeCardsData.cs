/*
 * Configures a collect-upgrade-cards achievement: the localized description gets Amount in place
 * of {x}, and each GetNewAchievementCondition call returns a new CollectUpgradeCardsCondition.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class CollectUpgradeCardsData : AchievementConditionData
  {
    [UnityEngine.Header("Collect Upgrade Cards Data")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Collect Upgrade Cards").Replace("{x}", Amount.ToString());

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new CollectUpgradeCardsCondition();
    }
  }
}
