/*
 * Configures a buy-ammo achievement: it supplies the localized description, the target amount and
 * the projectile type, and creates a fresh BuyAmmoCondition for tracking.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class BuyAmmoData : AchievementConditionData
  {
    [UnityEngine.Header("Buy Ammo")]
    public ProjectileType ProjectileType;

    [UnityEngine.Header("Random")]
    public GenerateType GenerateType;

    public ProjectileType[] ProjectileTypes;
    public int Amount;

    public int MinAmount;
    public int XpMultiply;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/BuyAmmo");

    /// <summary>
    /// Random draws from MinAmount up to Amount minus one, since the integer Range excludes its
    /// upper bound; XpLevel scales by account level, e.g. XpMultiply 10 at level 4 gives 50,
    /// clamped into MinAmount..Amount.
    /// </summary>
    public int GetAmount()
    {
      switch (GenerateType)
      {
        case GenerateType.Random:
          return UnityEngine.Random.Range(MinAmount, Amount);
        case GenerateType.XpLevel:
          return UnityEngine.Mathf.Clamp(XpMultiply * (Singleton<Account>.Instance.Level + 1), MinAmount, Amount);
        default:
          return Amount;
      }
    }

    public ProjectileType GetProjectileType()
    {
      // Any GenerateType but None picks a random entry; an empty array falls back to the fixed
      // ProjectileType.
      if (GenerateType != GenerateType.None && ProjectileTypes.Length != 0)
        return ProjectileTypes[UnityEngine.Mathf.Min(UnityEngine.Random.Range(0, ProjectileTypes.Length), ProjectileTypes.Length - 1)];
      return ProjectileType;
    }

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new BuyAmmoCondition();
    }
  }
}
