/*
 * Configures a refer-a-friend achievement: Amount replaces {x} in the localized description, and
 * GetNewAchievementCondition returns a new ReferToFriendCondition.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class ReferToFriendData : AchievementConditionData
  {
    [UnityEngine.Header("Refer To Friend")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Refer to a Friend").Replace("{x}", Amount.ToString());

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new ReferToFriendCondition();
    }
  }
}
