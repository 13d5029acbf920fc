/// <summary>
/// Serializable record of one story quest: its ID, the level it requires, the names and paths of
/// its four scenes, and its reward.
/// </summary>
[System.Serializable]
public class StoryQuestProperties
{
    public WelbeVel.Quests.StoryQuestID ID;
    public int LevelRequired;
    
    public string MissionSceneName;
    public string EnvironmentSceneName;
    public string MissionMapSceneName;
    public string HubSceneName;

    public string MissionScenePath;
    public string EnvironmentScenePath;
    public string MissionMapScenePath;
    public string HubScenePath;

    public int Reward;
}
