/*
 * Global settlement tables: per-faction relation lists, a reward multiplier per relation type,
 * rank terms and the affinity fill rate. GetRelationRewards turns one quest result into affinity
 * changes for a faction and for every faction listed in its relations.
 */
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Pirates.Enums;

namespace WelbeVel.Quests
{
    [System.Serializable]
    public class NationsInfoV2
    {
        public Factions Faction;
        public RelationInfo[] Relations;
    }

    [System.Serializable]
    [CreateAssetMenu(fileName = "SettlementData", menuName = "Warships/SettlementData", order = 1)]
    public class SettlementGlobalData : ScriptableObject
    {
        [Space]
        public NationsInfoV2[] Nations;

        public RelationReward[] RelationRewards;

        [TermsPopup]
        public string[] AffinityRanks;

        public float AffinityFillRate = 25;

        /// <summary>
        /// Returns the value of the first entry whose relation type matches, or 0 when none
        /// matches.
        /// </summary>
        public float GetRelationReward(RelationType relation)
        {
            var reward = System.Array.Find(RelationRewards, (RelationReward obj) =>
            {
                return obj.RelationType == relation;
            });

            if (reward != null)
            {
                return reward.value;
            }
            return 0;
        }

        /// <summary>
        /// With the default fill rate of 25, one reward is 1/25 = 0.04 affinity.
        /// </summary>
        public float GetAffinityReward()
        {
            return 1f / AffinityFillRate;
        }

        public NationsInfoV2 GetNationsInfo(Factions faction)
        {
            return System.Array.Find(Nations, (NationsInfoV2 obj) =>
            {
                return obj.Faction == faction;
            });
        }

        /// <summary>
        /// An unknown faction gives an empty array. Each related faction receives the signed base
        /// reward times its relation multiplier, and the faction itself is appended last with the
        /// full signed reward. For example, rate 25 and multiplier 0.5 on a positive result give
        /// +0.02 and +0.04.
        /// </summary>
        public FactionReward[] GetRelationRewards(Factions faction, bool isPositive)
        {
            var nation = GetNationsInfo(faction);
            if (nation == null)
            {
                return new FactionReward[] { };
            }

            var rewards = new List<FactionReward>();

            var sign = isPositive ? GetAffinityReward() : -GetAffinityReward();

            for (var i = 0; i < nation.Relations.Length; i++)
            {
                var pair = nation.Relations[i];

                var relationReward = new FactionReward();
                relationReward.FactionType = pair.Faction;
                relationReward.value = sign * GetRelationReward(pair.RelationType);
                rewards.Add(relationReward);
            }

            rewards.Add(new FactionReward { FactionType = faction, value = sign });

            return rewards.ToArray();
        }
    }
}
