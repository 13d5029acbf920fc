/*
 * Keeps per-faction affinity values between 0 and 1 in a lazily loaded list, persisted as XML
 * through SecurePlayerPrefs. Reads and writes go through GetNationsSaveData, which loads the list
 * on first use, so callers need no explicit Load. Changes stay in memory until Save writes them
 * and raises OnDataChanged. Affinity is mapped onto relation, rank and localized rank-name scales
 * by multiplying it by the size of each scale. GetNationInfo turns a faction's configured
 * relations into arrays of enemy and friendly settlements from the database.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using WelbeVel;
using WelbeVel.Hub;
using WelbeVel.Pirates.Enums;
using WelbeVel.Serialize;
using static WelbeVel.Quests.StoryQuestData;

namespace WelbeVel.Quests
{
    public static class NationsManager
    {
        // Events
        public static Action OnDataChanged;//data has been changed, send update requests if necessary

        public const float DEFAULTAFFINITY = 0.5f;//initial affinity of all nations

        [System.Serializable]
        public class NationsSaveData
        {
            public Factions FactionType;
            /// <summary>
            /// New records start at the default, but SetAffinity and AddAffinity overwrite it
            /// straight away.
            /// </summary>
            public float Affinity = DEFAULTAFFINITY;
        }

        /// <summary>
        /// Null until the first Load; afterwards the same list instance is kept and handed out by
        /// GetNations.
        /// </summary>
        static List<NationsSaveData> _nationsSaveData; //local nations save data

        static string[] _ranks;
        /// <summary>
        /// Language used to build _ranks; when it differs from the current language, the names are
        /// rebuilt.
        /// </summary>
        static string _currentNamesLanguage; //to make sure that ranks are in the right language

        public static void Load()
        {
            // The ?? chain keeps an already loaded list, otherwise deserializes the stored string,
            // and falls back to an empty list if that yields null. Once the field is set, later
            // calls skip storage entirely.
            _nationsSaveData = _nationsSaveData ?? SerializeToString.XmlDeserializeFromString<List<NationsSaveData>>(SecurePlayerPrefs.GetString("NationsSaveData", string.Empty)) ?? new List<NationsSaveData>();
        }

        public static void Save()
        {
            // Writes the whole list under the same key Load reads. Set and Add only change memory,
            // so Save must follow them for the change to persist.
            SecurePlayerPrefs.SetString("NationsSaveData", SerializeToString.XmlSerializeToString(_nationsSaveData));
            if (OnDataChanged != null)
                OnDataChanged();
            // The account is notified last, after the data is stored and OnDataChanged has run.
            Account.Instance.OnSavedPropertyChanged();
        }

        public static float GetAffinity(Factions factionType, float defaultValue = DEFAULTAFFINITY)
        {
            NationsSaveData saveData = GetNationsSaveData(factionType);
            // Both stored and default values are clamped to 0..1, so a default of 2 returns 1.
            return saveData == null ? Mathf.Clamp01(defaultValue) : Mathf.Clamp01(saveData.Affinity);
        }

        public static RelationType GetRelationshipType(float affinity)
        {
            // Affinity is scaled by the number of RelationType values and truncated. With five
            // values, 0.5 gives 2, and 1.0 gives 5, which is clamped to the last index 4. The
            // result is cast back to the enum, so its values must run from 0 to count minus 1.
            int totalRelationValues = Enum.GetValues(typeof(RelationType)).Length;
            return (RelationType)Mathf.Clamp((int)(affinity * totalRelationValues), 0, totalRelationValues - 1);
        }
        public static void SetAffinity(Factions factionType, float value)
        {
            if (factionType == Factions.None)
                return; //don't save Players affinity

            NationsSaveData saveData = GetNationsSaveData(factionType);

            if (saveData != null)
            {
                saveData.Affinity = value;
            }
            else
            {
                saveData = new NationsSaveData();
                saveData.FactionType = factionType;
                saveData.Affinity = value;
                // A faction without a record gets a new one appended to the cached list.
                _nationsSaveData.Add(saveData);
            }

            // Clamping after either branch keeps the stored affinity within 0..1; setting 1.4
            // stores 1.
            saveData.Affinity = Mathf.Clamp01(saveData.Affinity);
        }
        public static void AddAffinity(FactionReward[] factionRewards)
        {
            // Rewards are applied in array order through the single-faction overload, which skips
            // Factions.None.
            foreach (FactionReward reward in factionRewards)
            {
                AddAffinity(reward.FactionType, reward.value);
            }
        }
        public static void AddAffinity(Factions factionType, float value)
        {
            if (factionType == Factions.None)
                return; //don't save Players affinity

            NationsSaveData saveData = GetNationsSaveData(factionType);

            if (saveData != null)
            {
                saveData.Affinity += value;
            }
            else
            {
                saveData = new NationsSaveData();
                saveData.FactionType = factionType;
                // A first change is applied on top of the default: 0.5 + 0.2 = 0.7, while 0.8
                // would give 1.3, clamped to 1 below.
                saveData.Affinity = DEFAULTAFFINITY + value;
                _nationsSaveData.Add(saveData);
            }

            saveData.Affinity = Mathf.Clamp01(saveData.Affinity);
        }

        public static NationsInfo GetNationInfo(Factions factionType, LocationID location)
        {
            var ni = new NationsInfo { Faction = factionType, Location = location };

            //looks at factionType and set the Enemy & Friend Ships
            var nationInfo = Database.Instance.SettlementData.GetNationsInfo(factionType);
            var enemyFactions = new List<Factions>();
            var allyfactions = new List<Factions>();
            // Only war and hostility count as enemies, and only collaboration and friendship as
            // allies. Any other relation type puts the faction in neither list.
            foreach (var relationInfo in nationInfo.Relations)
            {
                switch (relationInfo.RelationType)
                {
                    case RelationType.AtWarWith:
                    case RelationType.HostileTo:
                        enemyFactions.Add(relationInfo.Faction);
                        break;
                    case RelationType.CollaberatingWith:
                    case RelationType.FriendsWith:
                        allyfactions.Add(relationInfo.Faction);
                        break;
                }
            }

            //get Settlements according to factions & location
            var eSettlements = new List<ShopData>();
            var fSettlements = new List<ShopData>();

            foreach (var settlement in Database.Instance.Settlements)
            {
                var sA = settlement.GetAddon<SettlementAddon>();
                // Excludes settlements at the requested location, at the hub, or at location 0,
                // along with those that have no SettlementAddon.
                if (sA == null || settlement == null || sA.Location == location || sA.Location == LocationID.Hub || sA.Location == 0)
                {
                    continue;
                }

                // The two checks are independent, so a faction listed under both an enemy and an
                // ally relation would put its settlements in both arrays.
                if (enemyFactions.Contains(sA.Faction))
                {
                    eSettlements.Add(settlement);
                }
                if (allyfactions.Contains(sA.Faction))
                {
                    fSettlements.Add(settlement);
                }
            }
            ni.Enemies = eSettlements.ToArray();
            ni.Friends = fSettlements.ToArray();

            return ni;
        }
        public static FactionReward[] GetRelationRewards(Factions faction, bool isPositive)
        {
            return Database.Instance.SettlementData.GetRelationRewards(faction, isPositive);
        }
        public static float GetAffinityReward()
        {
            return Database.Instance.SettlementData.GetAffinityReward();
        }
        public static int GetRank(float affinity)
        {
            // Floors affinity times the number of RankType names; with four names, 0.6 gives 2.
            return Mathf.FloorToInt(affinity * Enum.GetNames(typeof(RankType)).Length);
        }
        public static string GetAffinityRankName(float affinity)
        {
            // Localized names are built on first use and rebuilt only when the language has
            // changed since the last build.
            if (_ranks == null || I2.Loc.LocalizationManager.CurrentLanguage != _currentNamesLanguage)
            {
                _currentNamesLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
                string[] affinityRanks = Database.Instance.SettlementData.AffinityRanks;
                _ranks = new string[affinityRanks.Length];
                for (int i = 0; i < affinityRanks.Length; i++)
                {
                    _ranks[i] = I2.Loc.ScriptLocalization.Get(affinityRanks[i]);
                }
            }
            // An empty configured rank list yields an empty string.
            if (_ranks.Length == 0)
                return string.Empty;

            int rankLength = _ranks.Length;
            // Uses the same scaling as GetRank but clamps it: with three ranks, 0.5 gives index 1,
            // and 1.0 gives 3, which is clamped to 2.
            int index = Mathf.Clamp(Mathf.FloorToInt(affinity * rankLength), 0, rankLength - 1);

            return _ranks[index];
        }

        public static NationsSaveData GetNationsSaveData(Factions factionType)
        {
            Load();
            // Returns the first record for the faction, or null if there is none. The record is
            // the live cached object, so edits to it change what Save writes.
            return _nationsSaveData.Find(a => a.FactionType == factionType);
        }
        public static List<NationsSaveData> GetNations()
        {
            Load();
            // Returns the cached list itself, not a copy.
            return _nationsSaveData;
        }
    }
}
