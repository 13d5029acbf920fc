/*
 * Configures an open-present achievement: Amount fills the {x} placeholder of the localized
 * description, and each GetNewAchievementCondition call creates a new
 * OpenChristmasTreePresentCondition.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class OpenChristmasTreePresentData : AchievementConditionData
  {
    [UnityEngine.Header("Open Christmas Tree Present")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Open Christmas Tree Present").Replace("{x}", Amount.ToString());

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new OpenChristmasTreePresentCondition();
    }
  }
}
