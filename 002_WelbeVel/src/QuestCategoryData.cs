using System;
using UnityEngine;
using WelbeVel.Quests;

/// <summary>
/// One category of the quest log: its look (localised name, text colour, icon) and the quest
/// types listed under it.
/// </summary>
[CreateAssetMenu(fileName = "QuestCategoryData", menuName = "Warships/QuestCategoryData", order = 1)]
[Serializable]
public class QuestCategoryData : ScriptableObject
{
    public QuestCategoryType CategoryType;

    [I2.Loc.TermsPopup]
    public string QuestCategoryLocalised;

    public Color CategoryTextColor = Color.white;

    public Sprite CategorySprite;

    public QuestType[] SupportedQuestTypes;

    /// <summary>
    /// True when the quest's type is one of SupportedQuestTypes.
    /// </summary>
    public bool SupportType(QuestData questData)
    {
        if (questData == null || SupportedQuestTypes == null)
        {
            return false;
        }
        return Array.IndexOf(SupportedQuestTypes, questData.QuestType) != -1;
    }
}
