/// <summary>
/// The kinds of places on the sea map; Database.GetLocation finds a location's settings by it.
/// </summary>
public enum LocationType
{
    Hub,
    Island,
    Settlement,
    MainQuest,
    StoryQuest,
    TutorialShip,
    Attraction,
    Custom
}
