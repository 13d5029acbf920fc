/*
 * Extension helpers for arrays of quest rewards: lookup by exact runtime type, and claiming a
 * whole array one reward after another. ClaimRewards folds combinable rewards that share a combine
 * id into one group and keeps every other reward as its own entry. It then chains the entries so
 * each claim starts only when the previous one calls its completion callback, ending with the
 * caller's onComplete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace WelbeVel.Quests
{
    public static class RewardHelper
    {
        public static QuestReward FindItemType<T>(this QuestReward[] questReward) where T : QuestReward
        {
            return FindItemType(questReward, typeof(T)) as T;
        }

        public static QuestReward FindItemType(this QuestReward[] questReward, Type type)
        {
            // Only an exact type match counts, so a subclass of the requested type is not found.
            // Returns null when nothing matches.
            return Array.Find(questReward, a => a.GetType() == type);
        }

        private class CombinedItem
        {
            public string id;
            public QuestReward reward;
            public List<object> Items = new List<object>();
            public System.Action NextCallBack;
            public bool CanCombine;
        }

        public static void ClaimRewards(this QuestReward[] questReward, Vector3 UILocation, System.Action onComplete = null)
        {
            if (questReward == null || questReward.Length == 0)
            {
                if(onComplete != null)
                    onComplete.Invoke();
                return;   
            }

            var rewardItems = new List<CombinedItem>();
            for (int i = 0; i < questReward.Length; i++)
            {
                var reward = questReward[i];
                CombinedItem rewardItem = null;

                if(reward.CanCombine)
                {
                    // The first reward with a given combine id becomes the one that claims the
                    // whole group. Later rewards with that id only add their combined item.
                    rewardItem = rewardItems.Find(a => a.id == reward.GetCombineId());
                    if (rewardItem == null)
                    {
                        rewardItem = new CombinedItem();
                        rewardItem.id = reward.GetCombineId();
                        rewardItem.reward = reward;
                        rewardItem.CanCombine = true;
                        rewardItems.Add(rewardItem);
                    }

                    rewardItem.Items.Add(reward.GetCombinedItem());
                }
                else
                {
                    rewardItem = new CombinedItem();
                    rewardItem.reward = reward;
                    rewardItems.Add(rewardItem);    
                }

            }

            // This end entry holds only onComplete, so the last real entry can pass its
            // successor's NextCallBack like every other entry does.
            var endItem = new CombinedItem();
            endItem.NextCallBack = onComplete;
            rewardItems.Add(endItem);

            for (int i = 0; i < rewardItems.Count - 1; i++)
            {
                var item = rewardItems[i];
                // The index is copied each pass because the lambdas would otherwise all capture
                // the one shared loop variable i. The successor's callback is read when the lambda
                // runs, after all entries are assigned.
                var tempInt = i + 1;
                if (item.CanCombine)
                {
                    item.NextCallBack = () =>
                    {
                        item.reward.ClaimReward(item.Items, UILocation, rewardItems[tempInt].NextCallBack);
                    };
                }
                else
                {
                    item.NextCallBack = () =>
                    {
                        item.reward.ClaimReward(UILocation, rewardItems[tempInt].NextCallBack);
                    };
                }
            }

            // Example: rewards A (id Gold), B (not combinable) and C (id Gold) give the entries
            // [Gold holding A and C's items, B, end]. The Gold group is claimed first, then B,
            // then onComplete.
            rewardItems[0].NextCallBack();
        }
    }
}
