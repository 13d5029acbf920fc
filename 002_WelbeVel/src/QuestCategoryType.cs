/// <summary>
/// The groups of the quest log. StoryQuests holds the story quest and SideQuests the main quest;
/// any other category lists the quests its QuestCategoryData supports.
/// </summary>
public enum QuestCategoryType
{
    StoryQuests,
    SideQuests
}
