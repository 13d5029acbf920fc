/*
 * Configures an achievement completed by finishing the listed achievements, with an optional
 * localization term overriding the default description.
 */
namespace WelbeVel.Achievements
{
  [System.Serializable]
  public class CompleteAchievementsData : AchievementConditionData
  {
    [UnityEngine.Header("Complete Achievements Data")]
    public AchievementData[] Achievements;

    [I2.Loc.TermsPopup]
    [UnityEngine.SerializeField]
    protected string DescriptionTerm;

    public override string Description
    {
      get
      {
        // A null or empty DescriptionTerm falls back to the shared finish-all-objectives term.
        if (!string.IsNullOrEmpty(DescriptionTerm))
          return I2.Loc.ScriptLocalization.Get(DescriptionTerm);
        return I2.Loc.ScriptLocalization.Get("Achievements/Finish all the objectives");
      }
    }

    public override AchievementCondition GetNewAchievementCondition()
    {
      return new CompleteAchievementsCondition();
    }
  }
}
