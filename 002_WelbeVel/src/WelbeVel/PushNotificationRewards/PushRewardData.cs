/*
 * Asset listing the configured push rewards. Lookups match the part of a key before the first
 * underscore, and CheckRewards drops list entries that match none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.PushNotificationRewards {
	[Serializable]
	[CreateAssetMenu(fileName = "PushRewardData", menuName = "WelbeVel/PushReward Data", order = 1)]
	public class PushRewardData : ScriptableObject {

        public PushReward[] Rewards;

        public PushReward GetReward(string key)
        {
			string[] keys = key.Split('_');
			if (keys == null || keys.Length == 0)
			{
				return null;
			}
			// An exact match is tried first, then a case-insensitive one, so "gold_x" still finds
			// a reward keyed "Gold".
			PushReward reward = Array.Find(this.Rewards, (PushReward a) =>
			{
				return a.Key == keys[0];
			});
			if(reward == null) {
				reward = Array.Find(this.Rewards, (PushReward a) =>
                {
                    return a.Key.ToLower() == keys[0].ToLower();
                });
			}

			return reward;
        }


		public bool CheckRewards(ref List<PushNotificationRewardData> list) {
			if(list == null) {
				return false;
			}

			bool IsValueRemoved = false;
			for (int i = 0; i < list.Count; i++)
			{
				if (this.GetReward(list[i].Key) == null)
				{
					list.RemoveAt(i);
					// Step back so the element shifted into slot i is not skipped.
					i--;
					IsValueRemoved = true;
				}
			}

			return IsValueRemoved;

		}
	}
}
