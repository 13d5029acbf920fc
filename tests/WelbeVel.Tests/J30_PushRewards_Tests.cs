/*
 * Covers push-notification rewards. PushNotificationRewardManager keeps pending rewards in the
 * static RewardData list and saves them under the PushNotificationReward key. PushRewardData
 * matches each pending key to a reward asset. The constructor and Dispose reset both the key and
 * the static list, so each test starts with nothing pending. One test follows a Firebase message
 * from receipt, through a simulated restart, to a single claim in a popup; the other checks how
 * keys are matched and which are dropped.
 */
using System.Collections.Generic;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel.PushNotificationRewards;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    public class J30_PushRewards_Tests : GameTest
    {
        public J30_PushRewards_Tests()
        {
            // The saved values are cached in memory across tests: start this job's keys empty.
            SecurePlayerPrefs.DeleteKey("PushNotificationReward");
            // The pending list is a static cache; null makes the manager read it from the save again.
            PushNotificationRewardManager.RewardData = null;
        }

        public override void Dispose()
        {
            PushNotificationRewardManager.RewardData = null;
            base.Dispose();
        }

        /// <summary>
        /// The reward table holds only a money reward and a free-spin reward, so a key naming any
        /// other reward, such as a chest, finds no match.
        /// </summary>
        private static PushRewardData Rewards()
        {
            var data = ScriptableObject.CreateInstance<PushRewardData>();
            data.Rewards = new PushReward[]
            {
                ScriptableObject.CreateInstance<PushMoneyReward>(),
                ScriptableObject.CreateInstance<PushFreeSpinReward>(),
            };
            return data;
        }

        [Fact]
        public void PushMessage_IsKeptUntilClaimedOnceInThePopup()
        {
            // A message whose data is the single pair Gold=250 becomes one pending reward keyed
            // Gold.
            PushNotificationRewardManager.Instance.OnMessageReceived(null,
                new MessageReceivedEventArgs(new FirebaseMessage(new Dictionary<string, string> { { "Gold", "250" } })));
            // The pending reward survives a restart.
            PushNotificationRewardManager.RewardData = null;
            // Clearing the static list and loading again stands in for a restart; the reward must
            // come back from the save.
            PushNotificationRewardManager.Load();
            Assert.Equal("Gold", Assert.Single(PushNotificationRewardManager.RewardData).Key);
            int goldBefore = RewardsWorld.Gold;

            var go = new GameObject("PushRewardPopup");
            // The popup's object stays inactive until its button and reward table are wired in.
            go.SetActive(false);
            var ui = go.AddComponent<TestPushRewardUI>();
            var button = new GameObject("Claim").AddComponent<UIButton>();
            button.onClick = new UnityEvent();
            ui.Wire(button, Rewards());
            go.SetActive(true);

            // Two clicks check that the reward is paid once: gold rises by 250, not 500, and the
            // button ends non-interactable.
            button.OnPointerClick(null);
            button.OnPointerClick(null);
            // Allows up to 200 frames for the claim to empty the pending list.
            FrameLoop.RunUntil(() => PushNotificationRewardManager.RewardData.Count == 0, 200);

            Assert.Equal(goldBefore + 250, RewardsWorld.Gold);
            PushNotificationRewardManager.RewardData = null;
            PushNotificationRewardManager.Load();
            Assert.Empty(PushNotificationRewardManager.RewardData);
            Assert.False(button.Interactable);
        }

        [Fact]
        public void Keys_MatchTheirRewardIgnoringCaseAndUnknownOnesAreDropped()
        {
            PushNotificationRewardManager.GiveReward("freespin_5", "5");
            PushNotificationRewardManager.GiveReward("Chest_Epic", "1");
            PushNotificationRewardManager.GiveReward("Gold", "100");
            var data = Rewards();

            // CheckRewards drops keys that have no matching reward (Chest_Epic here) and returns
            // true when it changed the list. The second call at the end returns false because
            // nothing is left to drop.
            Assert.True(data.CheckRewards(ref PushNotificationRewardManager.RewardData));

            var keys = PushNotificationRewardManager.RewardData.ConvertAll(x => x.Key);
            Assert.Equal(new[] { "freespin_5", "Gold" }, keys);
            Assert.IsType<PushFreeSpinReward>(data.GetReward("freespin_5"));
            // A key with an underscore splits into a name and a value: freespin_5 gives freespin
            // and 5. Gold has no value part and yields an empty string.
            Assert.Equal("freespin", PushNotificationRewardManager.GetKey("freespin_5"));
            Assert.Equal("5", PushNotificationRewardManager.GetKeyValue("freespin_5"));
            Assert.Equal(string.Empty, PushNotificationRewardManager.GetKeyValue("Gold"));
            Assert.False(data.CheckRewards(ref PushNotificationRewardManager.RewardData));
        }
    }
}
