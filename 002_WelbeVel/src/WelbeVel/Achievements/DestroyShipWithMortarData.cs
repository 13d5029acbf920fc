/*
 * Configures a mortar-kill achievement whose target is the fixed Amount or a random value, tracked
 * by a new DestroyShipWithMortarCondition.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class DestroyShipWithMortarData : AchievementConditionData
  {
    [UnityEngine.Header("Destroy Ship With Mortar")]
    public bool UseRandomAmount;

    public int Amount;

    public int MinAmount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Destroy Ship Mortar");

    /// <summary>
    /// With UseRandomAmount, MinAmount 3 and Amount 6 give 3, 4 or 5, since the upper bound is
    /// excluded.
    /// </summary>
    public int GetAmount()
    {
      if (UseRandomAmount)
        return UnityEngine.Random.Range(MinAmount, Amount);
      return Amount;
    }

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new DestroyShipWithMortarCondition();
    }
  }
}
