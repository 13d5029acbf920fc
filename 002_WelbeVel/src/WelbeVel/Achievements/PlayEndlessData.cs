/*
 * Configures an endless-mode achievement with Amount as the wave target, a fixed localized
 * description and a new PlayEndlessCondition for tracking.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class PlayEndlessData : AchievementConditionData
  {
    [UnityEngine.Header("Waves")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Easter/Challenge2Description");

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new PlayEndlessCondition();
    }
  }
}
