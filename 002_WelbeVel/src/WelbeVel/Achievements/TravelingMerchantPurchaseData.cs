/*
 * Configures a traveling-merchant achievement with Amount as the purchase target, a fixed
 * localized description and a new TravelingMerchantPurchaseCondition per call.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class TravelingMerchantPurchaseData : AchievementConditionData
  {
    [UnityEngine.Header("Purchases")]
    public int Amount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Easter/Challenge7Description");

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new TravelingMerchantPurchaseCondition();
    }
  }
}
