/*
 * Covers local notifications and the in-game notification log. One test unlocks a treasure chest
 * through TreasuryItemsData and reads back the schedule that PushNotification keeps as XML in
 * PlayerPrefs under ScheduledNotifications. The other tests build a NotificationLogUI by hand and
 * check its static state. ShowedNotifications stops a popup from repeating for an id until
 * RemoveNotification clears it, the popup fades and stops taking input after its display time, and
 * the log reuses the item for an id that is added again. Ids get a fresh GUID suffix because that
 * static state lasts beyond each test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Notification;
using WelbeVel.Serialize;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    public class J31_Notifications_Tests : GameTest
    {
        /// <summary>
        /// A chest whose protected id and wait time are set directly. The 3600 passed below lines
        /// up with the one-hour offset the test expects, so WaitTime is in seconds.
        /// </summary>
        private sealed class Chest : TreasureChest
        {
            public Chest(string id, float waitTime)
            {
                _id = id;
                WaitTime = waitTime;
            }
        }

        private static List<SavedNotification> Scheduled()
        {
            // Falls back to an empty list if deserializing the saved string gives null, so callers
            // can count entries without a null check.
            return SerializeToString.XmlDeserializeFromString<List<SavedNotification>>(PlayerPrefs.GetString("ScheduledNotifications", string.Empty))
                ?? new List<SavedNotification>();
        }

        [Fact]
        public void UnlockingAChestSchedulesItsNotificationAndANewGameRemovesThem()
        {
            PushNotification.RemoveAllLocalNotifications();
            var data = ScriptableObject.CreateInstance<TreasuryItemsData>();
            // The chest is registered as wood, but the save data below names Wood. The test
            // expects the unlock to find this chest anyway.
            data.TreasureChest.Add(new Chest("wood", 3600f));
            data.TreasureSaveData = new List<TreasureInfoSaveData>();
            var chest = new TreasureInfoSaveData { TreasureChestId = "Wood" };

            // The call is bracketed by two readings of now plus 3600 s, so the scheduled time can
            // be checked without a fixed clock.
            long before = DateTime.UtcNow.AddSeconds(3600).Ticks;
            data.UnlockTreasure(chest);
            long after = DateTime.UtcNow.AddSeconds(3600).Ticks;

            var scheduled = Scheduled();
            Assert.Single(scheduled);
            Assert.InRange(scheduled[0].Time, before, after);
            Assert.True(chest.Unlocking);

            // An unlock without a time limit schedules nothing more.
            data.UnlockTreasure(new TreasureInfoSaveData { TreasureChestId = "wood" }, disableTimeLimit: true);
            Assert.Single(Scheduled());

            PushNotification.RemoveAllLocalNotifications();
            Assert.Empty(Scheduled());
        }

        private static NotificationLogUI BuildLog()
        {
            var go = new GameObject("NotificationLog");
            // Left inactive, so the log's Unity callbacks do not run while the tests drive it by
            // direct calls. The list test activates it later, after its prefab is set.
            go.SetActive(false);
            var log = go.AddComponent<NotificationLogUI>();
            var popUp = new GameObject("PopUp");
            log.PopUp = popUp.AddComponent<CanvasGroup>();
            new GameObject("Text").transform.SetParent(popUp.transform);
            popUp.transform.GetChild(0).gameObject.AddComponent<Text>();
            log.PopUpIcon = new GameObject("Icon").AddComponent<Image>();
            log.PopUpButton = new GameObject("Button").AddComponent<UIButton>();
            return log;
        }

        [Fact]
        public void APopUpShowsOncePerIdUntilTheNotificationIsRemoved()
        {
            var log = BuildLog();
            string id = "quest-" + Guid.NewGuid().ToString("N");
            var notification = new NotificationBase("Quests/New");
            int shown = 0;
            // Counts OnNotification raises, one for each popup actually shown.
            Action<float> count = t => shown++;
            NotificationLogUI.OnNotification += count;
            try
            {
                log.ShowNotificationPopUp(id, notification);
                // A second show for the same id is suppressed, so the count stays at one.
                log.ShowNotificationPopUp(id, notification);
                Assert.Equal(1, shown);
                Assert.True(log.PopUp.interactable);

                // forceShow passes the once-per-id rule even though the id is still recorded.
                log.ShowNotificationPopUp(id, notification, forceShow: true);
                Assert.Equal(2, shown);

                // Removing the id takes it out of ShowedNotifications, which lets the next normal
                // show through: the count becomes 3.
                NotificationLogUI.RemoveNotification(id);
                Assert.DoesNotContain(id, NotificationLogUI.ShowedNotifications);
                log.ShowNotificationPopUp(id, notification);
                Assert.Equal(3, shown);
            }
            finally
            {
                NotificationLogUI.OnNotification -= count;
            }
        }

        [Fact]
        public void ThePopUpFadesOutAndStopsTakingInputAfterItsDisplayTime()
        {
            var log = BuildLog();
            log.ShowNotificationPopUp("fade-" + Guid.NewGuid().ToString("N"), null, "New location", displayTime: 1f);

            // After 15 frames, still within the 1 s display time, the popup still blocks raycasts.
            FrameLoop.Run(15);
            Assert.True(log.PopUp.blocksRaycasts);
            // Allows up to 300 frames for the fade. It must end fully transparent, with raycasts
            // off and the button no longer interactable.
            Assert.True(FrameLoop.RunUntil(() => !log.PopUp.blocksRaycasts, 300));
            Assert.Equal(0f, log.PopUp.alpha, 3);
            Assert.False(log.PopUpButton.Interactable);
        }

        [Fact]
        public void ARemovedAndReAddedNotificationIsListedAgain()
        {
            var log = BuildLog();
            log.NotificationList = new GameObject("List").AddComponent<RectTransform>();
            var item = new GameObject("Item");
            item.SetActive(false);
            // Adds a named child under the item and returns its component, so each part of the
            // prefab sits on its own object.
            T Part<T>(string name) where T : Component
            {
                var part = new GameObject(name);
                part.transform.SetParent(item.transform);
                return part.AddComponent<T>();
            }
            var prefab = item.AddComponent<NotificationItem>();
            prefab.Button = Part<UIButton>("Button");
            prefab.Button.onClick = new UnityEngine.Events.UnityEvent();
            prefab.Button.Text = Part<Text>("ButtonText");
            prefab.NotificationTitleText = Part<Text>("Title");
            prefab.NotificationIconImage = Part<Image>("Icon");
            prefab.newIcon = Part<Image>("New").gameObject;
            prefab.foldOutGameObject = Part<RectTransform>("FoldOut").gameObject;
            // The inactive item is the template the log creates its entries from.
            log.NotificationItemPrefab = item;
            log.UpdateLogBase = new NotificationBase("Log/Update");
            log.gameObject.SetActive(true);

            string id = "quest-" + Guid.NewGuid().ToString("N");
            NotificationLogUI.AddNotification(id, new NotificationBase("Quests/New"));
            // GetNotification returns the item for this id, and Active tells whether it is shown
            // in the list.
            Assert.True(log.GetNotification(id).Active);
            NotificationLogUI.RemoveNotification(id);
            Assert.False(log.GetNotification(id).Active);

            // Adding again under the same id makes the item active once more and replaces its
            // title with the new text, Quests/Again.
            NotificationLogUI.AddNotification(id, new NotificationBase("Quests/Again"));
            Assert.True(log.GetNotification(id).Active);
            Assert.Equal("Quests/Again", log.GetNotification(id).NotificationTitleText.text);
        }
    }
}
