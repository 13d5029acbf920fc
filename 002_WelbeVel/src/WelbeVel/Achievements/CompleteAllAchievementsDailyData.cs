/*
 * Configures a daily finish-all-objectives achievement, holding IgnoreType strings tagged for
 * AchievementCondition types and creating a new CompleteAllAchievementsDailyCondition for
 * tracking.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class CompleteAllAchievementsDailyData : AchievementConditionData
  {
    [WelbeVel.Tools.TypePopup(typeof(AchievementCondition))]
    public string[] IgnoreType;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Finish all the objectives");

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new CompleteAllAchievementsDailyCondition();
    }
  }
}
