/*
 * Configures a resource-collecting achievement, deriving the target amount from GenerateType and
 * creating a CollectingResourcesCondition to track it.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class CollectingResourcesData : AchievementConditionData
  {
    [UnityEngine.Header("Collecting Resources Data")]
    public GenerateType GenerateType;

    public int Amount;
    public int MinAmount;
    public int XpMultiply;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Collecting x Resources");

    /// <summary>
    /// None and unlisted modes return Amount; Random yields MinAmount to Amount minus one; XpLevel
    /// multiplies XpMultiply by level plus one, e.g. 5 at level 2 gives 15, then clamps into
    /// MinAmount..Amount.
    /// </summary>
    public int GetAmount()
    {
      switch (GenerateType)
      {
        case GenerateType.None:
          return Amount;
        case GenerateType.Random:
          return UnityEngine.Random.Range(MinAmount, Amount);
        case GenerateType.XpLevel:
          return UnityEngine.Mathf.Clamp(XpMultiply * (Singleton<Account>.Instance.Level + 1), MinAmount, Amount);
        default:
          return Amount;
      }
    }

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new CollectingResourcesCondition();
    }
  }
}
