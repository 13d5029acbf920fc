namespace WelbeVel.Hub
{
    /// <summary>
    /// Marks the levels at which a building offers daily quests.
    /// </summary>
    public class QuestDailyTab : MenuTab
    {
    }
}
