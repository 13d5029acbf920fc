/// <summary>
/// Serializable quest enums; CheckMainQuest uses LevelUp as the ID of its waiting-for-level
/// placeholder quest.
/// </summary>
[System.Serializable]
public enum QuestType
{
    Kill,
    Collect,
    Deliver,
    ReachLocation,
    ReachLevel
}

[System.Serializable]
public enum MainQuestID
{
    None,
    LevelUp,
    MainQuest1,
    MainQuest2,
    MainQuest3,
    MainQuest4,
    MainQuest5,
    MainQuest6,
    MainQuest7,
    MainQuest8,
    MainQuest9,
    MainQuest10
}
