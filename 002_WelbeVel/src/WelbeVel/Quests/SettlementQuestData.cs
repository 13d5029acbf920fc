/*
 * Abstract ScriptableObject base for the settlement quests. It holds the title and description
 * terms, rewards, dialogues, quest number and rank, and exposes hooks that receive the quest's
 * save data. Subclasses cast that data to the type their CreateNewMissionSaveData returns, and the
 * base hooks do nothing.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;

namespace WelbeVel.Quests
{
    public abstract class SettlementQuestData : ScriptableObject
    {
        [Header("Quest info")]
        [SerializeField, TermsPopup]
        protected string _title;
        [SerializeField, TermsPopup]
        protected string _objectiveDescription;
        [FormerlySerializedAs("RewardItem")]
        public QuestReward[] RewardItems;

        [Header("Dialogue")]
        public DialogueData StartDialogue;
        public DialogueData ClaimDialogue;

        [SerializeField]
        protected int _questNumber = 1;

        [Space]
        public RankType RankType = RankType.Neutral;

        /// <summary>
        /// Prefixes the quest number, so number 3 gives "3." followed by the localised title.
        /// </summary>
        public virtual string Title
        {
            get
            {
                return _questNumber + "." + ScriptLocalization.Get(_title);
            }
        }

        public virtual string LocalisedTitleID
        {
            get
            {
                return _title;
            }
        }

        public virtual string ObjectiveDescription
        {
            get
            {
                return ScriptLocalization.Get(_objectiveDescription);
            }
        }

        public virtual string LocalisedDescriptionID
        {
            get
            {
                return _objectiveDescription;
            }
        }

        public virtual int QuestNumber
        {
            get { return _questNumber; }
        }

        /// <summary>
        /// Divides the rank's numeric value by the count of RankType names, so value 2 in a
        /// four-name enum gives 0.5.
        /// </summary>
        public float GetRankAffinity()
        {
            return (float)RankType / System.Enum.GetNames(typeof(RankType)).Length;
        }

        /// <summary>
        /// The base save data is a plain SettlementQuestMissionData; subclasses return their own
        /// type.
        /// </summary>
        public virtual SettlementQuestMissionData CreateNewMissionSaveData()
        {
            return new SettlementQuestMissionData();
        }

        public virtual void LoadMission(SettlementQuestMissionData data)
        {
            return;
        }

        public virtual void EnterMissionMap(SettlementQuestMissionData data)
        {
            return;
        }

        public virtual void EnterBattleMap(SettlementQuestMissionData data)
        {
            return;
        }

        public virtual void EnterHubMap(SettlementQuestMissionData data)
        {

        }
    }
}
