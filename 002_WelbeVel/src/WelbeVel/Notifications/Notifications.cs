using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Notification;
using WelbeVel.Serialize;

namespace WelbeVel.Notifications
{
    /// <summary>
    /// The device's local notifications. Scheduled notifications are kept, as the device keeps
    /// them, in PlayerPrefs under "ScheduledNotifications" rather than in the game's save. They are
    /// posted to the log: Initialize, run at start-up, posts every one that fell due while the game
    /// was closed and keeps the rest.
    /// </summary>
    public static class Notifications
    {
        private const string PrefsKey = "ScheduledNotifications";

        private static List<SavedNotification> scheduled;

        private static List<SavedNotification> Scheduled
        {
            get
            {
                if (scheduled == null)
                {
                    scheduled = SerializeToString.XmlDeserializeFromString<List<SavedNotification>>(PlayerPrefs.GetString(PrefsKey, string.Empty))
                        ?? new List<SavedNotification>();
                }
                return scheduled;
            }
        }

        public static void Initialize()
        {
            long now = DateTime.UtcNow.Ticks;
            List<SavedNotification> list = Scheduled;

            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] == null)
                {
                    list.RemoveAt(i);
                }
                else if (list[i].Time <= now)
                {
                    Debug.Log("Notification: " + list[i].Title + " - " + list[i].Body);
                    list.RemoveAt(i);
                }
            }

            Save();
            Debug.Log("Notifications initialized, " + list.Count + " scheduled");
        }

        /// <summary>
        /// Schedules a notification for fireTime, which is taken as UTC.
        /// </summary>
        public static void ScheduleLocalNotification(DateTime fireTime, string body, string title)
        {
            Scheduled.Add(new SavedNotification
            {
                Time = fireTime.Ticks,
                Title = title,
                Body = body
            });
            Save();
            Debug.Log("Notification scheduled for " + fireTime.ToString("u") + ": " + title);
        }

        public static void RemoveAllLocalNotifications()
        {
            Scheduled.Clear();
            Save();
        }

        private static void Save()
        {
            PlayerPrefs.SetString(PrefsKey, SerializeToString.XmlSerializeToString(Scheduled));
            PlayerPrefs.Save();
        }
    }
}
