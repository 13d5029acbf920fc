/*
 * Builds what the quest panel shows for a main-story quest: its description, its location hint,
 * and which buttons and bars appear. The description is normally the main questline's title for
 * the stored MainQuestID. Reach-level quests instead look up the account's current main quest.
 */
using System;
using System.Runtime.Serialization;

namespace WelbeVel.Quests
{
    [Serializable]
    [DataContract]
    public class MainStoryQuestData : QuestData
    {
        [DataMember]
        public MainQuestID MainQuestID;

        public override string GetDescription()
        {
            // The index check keeps the array lookup below in range once the account has passed
            // every main quest.
            if(QuestType == QuestType.ReachLevel && QuestManager.MainQuest != null &&
                Account.Instance.CurrentMainQuestIndex < Database.Instance.MainQuestline.MainQuestLineProperties.Length)
            {
                var questProperties = Database.Instance.MainQuestline.MainQuestLineProperties[Account.Instance.CurrentMainQuestIndex];
                // While the account is still below the required level, the level prompt replaces
                // the title. With LevelRequired 4 the text shows 5.
                if (Account.Instance.Level < questProperties.LevelRequired)
                {
                    return I2.Loc.ScriptLocalization.Get("Quests/Reach Level")
                        .Replace("%{PLAYER_LEVEL}", (questProperties.LevelRequired + 1).ToString());
                }
                
                return Database.Instance.MainQuestline.GetQuestTitle(questProperties.ID);
            }

            return Database.Instance.MainQuestline.GetQuestTitle(MainQuestID); 
        }

        public override string GetLocationText()
        {
            return I2.Loc.ScriptLocalization.Get("Quests/GoToQuestLocation");
        }

        public override bool ShowProgressBar {  get { return false; } }

        public override bool ShowClaimButton
        {
            // Only the level-up main quest offers a claim button.
            get { return MainQuestID == global::WelbeVel.Quests.MainQuestID.LevelUp; }
        }

        public override bool ShowAbandonQuestButton
        {
            get { return false; }
        }

    }
}
