/*
 * Configures a dash achievement with Amount as the times-used target and a fixed localized
 * description; a new DashCondition tracks progress.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class DashData : AchievementConditionData
  {
    [UnityEngine.Header("Times used")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Easter/Challenge3Description");

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new DashCondition();
    }
  }
}
