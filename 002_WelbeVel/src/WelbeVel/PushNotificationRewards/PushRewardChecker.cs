/*
 * Turns stored push rewards into entries in the notification log. It listens to
 * PushNotificationRewardManager while enabled. Each rebuild first prunes rewards with no matching
 * PushReward, then creates one NotificationBase per remaining reward, keyed by its unique
 * identifier. Activating one opens a log popup filled with that reward's data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.PushNotificationRewards {
	public class PushRewardChecker : MonoBehaviour {
        
		public Sprite RewardIcon;

		public GameObject PushRewardLogPrefab;

		protected Dictionary<string, NotificationBase> _notification = new Dictionary<string, NotificationBase>();
        

		protected virtual void OnEnable()
        {
			PushNotificationRewardManager.OnNotificationReward += this.OnNotificationReward;
            PushNotificationRewardManager.Load();
			// This runs once on enable, so rewards stored before this object was enabled are shown
			// too.
			OnNotificationReward();
        }

		protected virtual void OnDisable()
        {
			PushNotificationRewardManager.OnNotificationReward -= this.OnNotificationReward;
        }

		protected void OnDestroy() {
			foreach (KeyValuePair<string, NotificationBase> item in _notification) {
				// Dropping the handlers releases the closures that capture this component.
				item.Value.OnActivate = null;
			}
		}


        protected virtual void OnNotificationReward()
        {
			if(PushNotificationRewardManager.RewardData == null || PushNotificationRewardManager.RewardData.Count == 0) {
				return;
			}
			PushRewardData pushRewardData = Database.Instance.PushRewardData;
			// Entries from a previous rebuild are dropped, and the same identifiers are added
			// again below.
			_notification.Clear();

			// The list is passed by ref, so unknown rewards are removed from the shared static
			// list itself.
			Database.Instance.PushRewardData.CheckRewards(ref PushNotificationRewardManager.RewardData);
            for (int i = 0; i < PushNotificationRewardManager.RewardData.Count; i++)
            {
				PushNotificationRewardData rewardData = PushNotificationRewardManager.RewardData[i];
				PushReward reward = pushRewardData.GetReward(rewardData.Key);
				string Value = PushNotificationRewardManager.GetKeyValue(rewardData.Key);
                
				NotificationBase notification = new NotificationBase(string.Empty, string.Empty, null, null, string.Empty, null);
				notification.Icon = RewardIcon;
				notification.Title = "NotificationLog/HeaderFreeGift";
				notification.IconScale = 1.5f;
				notification.OnActivate = null;                
                // rewardData is declared inside the loop, so each handler captures its own entry.
                notification.OnActivate += delegate
                { 
                    if(NotificationLogUI.instance != null) {
                        GameObject popup = NotificationLogUI.instance.ShowLog(rewardData.UniqueIdentifier, this.PushRewardLogPrefab);
                        if (popup != null)
                        {
                            PushRewardLogUI log = popup.GetComponent<PushRewardLogUI>();
                            log.SetPushNotificationData(rewardData, rewardData.UniqueIdentifier);
                        }
                    }
                };
				// Keys are GUIDs from the manager, so Add does not collide within one rebuild.
				_notification.Add(rewardData.UniqueIdentifier, notification);

				NotificationLogUI.AddNotification(rewardData.UniqueIdentifier, notification);
            }
        }


        [ContextMenu("Get Chest")]
		void DebugGetChest() {
			// Adds a test reward. GetReward matches it on the part before the underscore, "Chest".
			PushNotificationRewardManager.GiveReward("Chest_Normal", "2");
		}

        [ContextMenu("Get Level")]
		void DebugGetXP () {
			PushNotificationRewardManager.GiveReward("Lvl", "10");
        }

		[ContextMenu("Get Free Gold")]
		void DebugGetFreeGold() {
			PushNotificationRewardManager.GiveReward("Gold", "1000");
		}

		[ContextMenu("Get Free Spin")]
		void DebugGetFreeSpin() {
			PushNotificationRewardManager.GiveReward("FreeSpin", "5");
		}

		[ContextMenu("Get PaidSpin")]
		void DebugGetPaidSpin() {
			PushNotificationRewardManager.GiveReward("PaidSpin", "5");
		}
	}
}
