/*
 * Configures a finish-quests achievement: Amount replaces {x} in the localized description, and
 * GetNewAchievementCondition returns a new CompleteQuestCondition.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class CompleteQuestData : AchievementConditionData
  {
    [UnityEngine.Header("Complete Settlement Data")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Finish x quests").Replace("{x}", Amount.ToString());

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new CompleteQuestCondition();
    }
  }
}
