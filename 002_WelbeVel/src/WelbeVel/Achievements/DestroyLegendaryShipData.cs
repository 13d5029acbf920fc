/*
 * Configures a destroy-legendary-ship achievement keyed by ShipType, with a fixed localized
 * description and a new DestroyLegendaryShipCondition for tracking.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class DestroyLegendaryShipData : AchievementConditionData
  {
    [UnityEngine.Header("ShipType")]
    public ShipType ShipType;

    public override string Description => I2.Loc.ScriptLocalization.Get("Easter/Challenge4Description");

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new DestroyLegendaryShipCondition();
    }
  }
}
