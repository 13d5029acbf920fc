/*
 * Configures an upgrade-buildings achievement: Amount replaces {x} in the localized description,
 * and GetNewAchievementCondition returns a new UpgradeBuildingsCondition.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class UpgradeBuildingsData : AchievementConditionData
  {
    [UnityEngine.Header("Upgrade Buildings")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Upgrade Buildings").Replace("{x}", Amount.ToString());

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new UpgradeBuildingsCondition();
    }
  }
}
