/*
 * Configures a daily-spin achievement whose target is either the fixed Amount or, with
 * UseRandomAmount, a random value.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class DailySpinData : AchievementConditionData
  {
    [UnityEngine.Header("Daily Spin Data")]
    public bool UseRandomAmount;

    public int Amount;

    public int MinAmount;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Daily Spin x times");

    /// <summary>
    /// The random case draws from MinAmount up to Amount minus one; equal bounds return MinAmount.
    /// </summary>
    public int GetAmount()
    {
      if (UseRandomAmount)
        return UnityEngine.Random.Range(MinAmount, Amount);
      return Amount;
    }

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new DailySpinCondition();
    }
  }
}
