/*
 * ScriptableObject asset holding the main quest line's properties and mapping each quest ID to its
 * text. Titles and descriptions come from the I2 localization tables by a key built from the ID.
 * Log lines and enemy names are fixed English strings chosen by a switch. Each getter works on its
 * own and keeps no state.
 */
using UnityEngine;
using WelbeVel.Quests;

[CreateAssetMenu(fileName = "MainQuestline", menuName = "Warships/MainQuestline", order = 1)]
[System.Serializable]
public class MainQuestline : ScriptableObject
{
    /// <summary>
    /// Per-quest properties filled in through the inspector on the asset.
    /// </summary>
    public MainQuestProperties[] MainQuestLineProperties;

    /// <summary>
    /// The key comes from the enum member's name, so MainQuest3 looks up Quests/MainQuest3_Title,
    /// and renaming a member changes the key it reads.
    /// </summary>
    public string GetQuestTitle(MainQuestID ID)
    {
        return I2.Loc.ScriptLocalization.Get("Quests/" + ID.ToString() + "_Title");
    }

    /// <summary>
    /// Uses the same key scheme with a _Description suffix, for example
    /// Quests/MainQuest1_Description.
    /// </summary>
    public string GetQuestDescription(MainQuestID ID)
    {
        return I2.Loc.ScriptLocalization.Get("Quests/" + ID.ToString() + "_Description");
    }

    /// <summary>
    /// Not localized; None and any ID without its own case return an empty string.
    /// </summary>
    public string GetLogDescription(MainQuestID ID)
    {
        string returnString = string.Empty;

        switch (ID)
        {
            case MainQuestID.None:
                break;
            case MainQuestID.MainQuest1:
                returnString = "Fight the Attackers.";
                break;
            case MainQuestID.MainQuest2:
                returnString = "Show your Strength.";
                break;
            case MainQuestID.MainQuest3:
                returnString = "Protect the Shores.";
                break;
            case MainQuestID.MainQuest4:
                returnString = "Kill the Bounty Hunters.";
                break;
            case MainQuestID.MainQuest5:
                returnString = "Send a Message.";
                break;
            case MainQuestID.MainQuest6:
                returnString = "Teach them a Lesson.";
                break;
            case MainQuestID.MainQuest7:
                returnString = "Plunder the Merchants!";
                break;
            case MainQuestID.MainQuest8:
                returnString = "Defend your Territory.";
                break;
            case MainQuestID.MainQuest9:
                returnString = "Stop the Incursion.";
                break;
            case MainQuestID.MainQuest10:
                returnString = "Last Stand.";
                break;
            default:
                break;
        }

        return returnString;
    }

    /// <summary>
    /// Follows the same switch shape as the log description, so None and unlisted IDs also give an
    /// empty string.
    /// </summary>
    public string GetEnemyName(MainQuestID ID)
    {
        string returnString = string.Empty;

        switch (ID)
        {
            case MainQuestID.None:
                break;
            case MainQuestID.MainQuest1:
                returnString = "Commander Fairbanks";
                break;
            case MainQuestID.MainQuest2:
                returnString = "Captain James One-Eye";
                break;
            case MainQuestID.MainQuest3:
                returnString = "Scout-Sergeant Van Aarden";
                break;
            case MainQuestID.MainQuest4:
                returnString = "Captain Longbeard";
                break;
            case MainQuestID.MainQuest5:
                returnString = "Admiral Wheatley";
                break;
            case MainQuestID.MainQuest6:
                returnString = "Bounty Hunter";
                break;
            case MainQuestID.MainQuest7:
                returnString = "Merchant Frigate";
                break;
            case MainQuestID.MainQuest8:
                returnString = "Captain Ravenheart";
                break;
            case MainQuestID.MainQuest9:
                returnString = "High Commander Carlos";
                break;
            case MainQuestID.MainQuest10:
                returnString = "Admiral Moreau";
                break;
            default:
                break;
        }

        return returnString;
    }
}
