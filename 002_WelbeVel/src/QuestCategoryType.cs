/// <summary>
/// The groups of the quest log. StoryQuests holds the story quest and SideQuests the main quest.
/// </summary>
public enum QuestCategoryType
{
    StoryQuests,
    SideQuests
}
