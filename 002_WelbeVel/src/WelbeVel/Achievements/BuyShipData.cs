/*
 * Configures a buy-ship achievement whose description puts Amount in place of {x} and whose
 * progress a new BuyShipCondition tracks.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class BuyShipData : AchievementConditionData
  {
    [UnityEngine.Header("Buy Ship Data")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Buy a Ship").Replace("{x}", Amount.ToString());

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new BuyShipCondition();
    }
  }
}
