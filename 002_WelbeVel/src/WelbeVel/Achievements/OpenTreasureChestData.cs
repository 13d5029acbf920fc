/*
 * Configures an open-chest achievement: GetAmount picks a fixed or random target, GetChestName a
 * fixed or random chest category Id, and a new OpenTreasureChestCondition tracks progress.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class OpenTreasureChestData : AchievementConditionData
  {
    [UnityEngine.Header("Open Treasure Chest")]
    public int Amount;

    [TreasureChestId]
    public OpenTreasureChestData.ChestCategory Chest;

    [UnityEngine.Header("Random")]
    public bool UseRandom;

    public int MinAmount;

    public OpenTreasureChestData.ChestCategory[] ChestCategorys;

    public override string Description => I2.Loc.ScriptLocalization.Get("Achievements/Find x Chests");

    public int GetAmount()
    {
      if (UseRandom)
        return UnityEngine.Random.Range(MinAmount, Amount);
      return Amount;
    }

    /// <summary>
    /// With UseRandom and a non-empty ChestCategorys, a random category's Id is returned, the index
    /// capped at the last element; otherwise Chest.Id is used.
    /// </summary>
    public string GetChestName()
    {
      if (UseRandom && ChestCategorys.Length != 0)
        return ChestCategorys[UnityEngine.Mathf.Min(UnityEngine.Random.Range(0, ChestCategorys.Length), ChestCategorys.Length - 1)].Id;
      return Chest.Id;
    }

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new OpenTreasureChestCondition();
    }
    
    /// <summary>
    /// Holds a category Id and a list of chest names.
    /// </summary>
    [System.Serializable]
    public class ChestCategory
    {
      [TreasureChestId]
      public string Id;

      [TreasureChestId]
      public string[] ChestNames;
    }
  }
}
