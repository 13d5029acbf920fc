using UnityEngine;
using WelbeVel.Quests;

/// <summary>
/// The story quests in the order they are played; Account.CurrentStoryQuestIndex indexes
/// StoryQuestLineProperties. The story counterpart of MainQuestline.
/// </summary>
[CreateAssetMenu(fileName = "StoryQuestline", menuName = "Warships/StoryQuestline", order = 1)]
[System.Serializable]
public class StoryQuestline : ScriptableObject
{
    public StoryQuestProperties[] StoryQuestLineProperties;

    public string GetQuestTitle(StoryQuestID ID)
    {
        // Same key scheme as MainQuestline, for example "Quests/<ID>_Title".
        return I2.Loc.ScriptLocalization.Get("Quests/" + ID.ToString() + "_Title");
    }

    public string GetQuestDescription(StoryQuestID ID)
    {
        return I2.Loc.ScriptLocalization.Get("Quests/" + ID.ToString() + "_Description");
    }

    public string GetEnemyName(StoryQuestID ID)
    {
        // The story enemy's name is localised under the same key scheme, "Quests/<ID>_Enemy".
        return I2.Loc.ScriptLocalization.Get("Quests/" + ID.ToString() + "_Enemy");
    }
}
