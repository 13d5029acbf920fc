/*
 * Collects push-notification rewards into a static list that is persisted as JSON in
 * SecurePlayerPrefs under one key. Firebase messages and GiveReward both append entries with a
 * fresh GUID, save, and raise OnNotificationReward, so listeners such as PushRewardChecker can
 * rebuild their notifications. Load reads storage only while the list is still null, so all later
 * reads and writes share the in-memory list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Firebase.Analytics;
using Firebase.Messaging;
using GameSparks.Api.Messages;
using WelbeVel.Serialize;

namespace WelbeVel.PushNotificationRewards {
	[Serializable]
	[DataContract]
	public class PushNotificationRewardData {
		[DataMember]
		public string Key;

		[DataMember]
		public string Value;

		[DataMember]
		public string UniqueIdentifier;
    }

	public class PushNotificationRewardManager : Singleton<PushNotificationRewardManager> {

        public static Action OnNotificationReward;

        public static List<PushNotificationRewardData> RewardData = null;


		protected override void Ini() {
			FirebaseMessaging.MessageReceived += this.OnMessageReceived;
		}


		public override void OnDestroy() {
			base.OnDestroy();
			FirebaseMessaging.MessageReceived -= this.OnMessageReceived;
		}


        /// <summary>
        /// Returns the part after the first underscore. "Chest_Normal" gives "Normal", while "Gold"
        /// has no underscore and gives an empty string.
        /// </summary>
        public static string GetKeyValue(string key)
        {
			string[] split = key.Split('_');
			if(split == null || split.Length == 1) {
				return string.Empty;
			}
			return split[1];
        }

		public static string GetKey(string key)
		{
			string[] split = key.Split('_');
			if (split == null || split.Length == 1)
			{
				return string.Empty;
			}
			return split[0];
		}

		public static void GiveReward(string key, string Value)
        {
			// Load runs first so the new entry is appended to the stored rewards rather than to a
			// null list.
			Load();
            PushNotificationRewardData rewardData = new PushNotificationRewardData();
			rewardData.Key = key;
			rewardData.Value = Value;
			rewardData.UniqueIdentifier = Guid.NewGuid().ToString(); 
			RewardData.Add(rewardData);
			Save();
			if (OnNotificationReward != null)
			{
				OnNotificationReward();
			}
        }

        public static void Load()
        {
            if (RewardData == null)
            {
				RewardData = SerializeToString.JsonDeserializeFromString<List<PushNotificationRewardData>>(SecurePlayerPrefs.GetString("PushNotificationReward", string.Empty), TypeNameHandling.All) ?? new List<PushNotificationRewardData>();
            }
        }


        public static void Save()
        {
			SecurePlayerPrefs.SetString("PushNotificationReward", SerializeToString.JsonSerializeToString(RewardData, TypeNameHandling.All));
            SecurePlayerPrefs.Save();
        }


        public virtual void OnMessageReceived(object sender, MessageReceivedEventArgs e)
		{
            Load();
            // Every key/value pair in the message's data becomes its own reward entry.
            foreach (KeyValuePair<string, string> item in e.Message.Data)
            {
				PushNotificationRewardData rewardData = new PushNotificationRewardData();
				rewardData.Value = item.Value;
				rewardData.Key = item.Key;
				rewardData.UniqueIdentifier = Guid.NewGuid().ToString();
				RewardData.Add(rewardData);
            }
            if (OnNotificationReward != null)
            {
                OnNotificationReward();
            }
			// Saving after the event also persists any entries that the listeners removed from the
			// shared list in the meantime.
			Save();
		}
    }
}
