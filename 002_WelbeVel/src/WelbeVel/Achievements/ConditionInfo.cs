namespace WelbeVel.Achievements
{
    /// <summary>
    /// A part of an achievement condition as listed by AchievementCondition.GetConditions; the
    /// base condition lists none.
    /// </summary>
    [System.Serializable]
    public class ConditionInfo
    {
    }
}
