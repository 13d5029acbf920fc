/*
 * Wraps the Notifications.Notifications scheduler for local notifications and keeps a list of
 * SavedNotification entries, stored as XML in SecurePlayerPrefs under "SavedNotification". Load
 * fills the static cache from storage once. CanDoPushNotification prunes that cache and enforces a
 * minimum gap between notifications. Save writes the cache back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Notification
{
    public static class PushNotification
    {
        private static bool versionChecked = false;
        private static bool notificationsEnabled = true;
        private static List<SavedNotification> savedNotification;

        /// <summary>
        /// Minimum spacing in hours between notifications; CanDoPushNotification converts it to
        /// ticks.
        /// </summary>
        public const int AllowedTime = 2;

        public static void ScheduleLocalNotification(string title, string body, TimeSpan waitTime)
        {
            // Turns the relative delay into an absolute UTC moment; the scheduler takes body
            // before title.
            Notifications.Notifications.ScheduleLocalNotification(DateTime.UtcNow.Add(waitTime), body, title);
        }

        public static int ScheduleLocalNotification(string message, TimeSpan waitTime, IconType iconType = IconType.DefaultIcon, bool forceNotification = false)
        {
            return -1;
        }

        public static void RemoveAllLocalNotifications()
        {
            Notifications.Notifications.RemoveAllLocalNotifications();
        }

        public static void RemoveLocalNotifications(int id)
        {
        }

        private static void CheckVersion()
        {
            // Set before the Android query, so the check runs once per process even if it throws.
            versionChecked = true;
            using (AndroidJavaClass buildVersionClass = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                var sdkInt = buildVersionClass.GetStatic<int>("SDK_INT");
                // Notifications are turned off only when the device reports API level 26.
                notificationsEnabled = sdkInt != 26;
            }
        }

        private static bool CanDoPushNotification(TimeSpan waitTime)
        {
            // Ensures the list is non-null before the loop reads Count.
            Load();
            var time = DateTime.Now.Add(waitTime).Ticks;
            for (int i = 0; i < savedNotification.Count; i++)
            {
                if (savedNotification[i] == null)
                {
                    savedNotification.RemoveAt(i);
                    // Decrementing after RemoveAt keeps the index on the element that shifted into
                    // this slot.
                    i--;
                    continue;
                }

                if (DateTime.UtcNow.Ticks - savedNotification[i].Time > 0)
                {
                    savedNotification.RemoveAt(i);
                    i--;
                    continue;
                }

                if (savedNotification.Count > 0)
                {
                    // Example: saved at T, request at T+1h gives 1h < 2h, so false; T+3h passes. A
                    // request before a saved entry gives a negative difference and is also
                    // refused.
                    if (time - savedNotification[i].Time < TimeSpan.FromHours(AllowedTime).Ticks)
                        return false;
                }
            }

            return true;
        }

        private static void Load()
        {
            // Reuses the cached list if present; an empty or failed deserialization falls back to
            // a new list.
            savedNotification = savedNotification ?? WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<List<SavedNotification>>(SecurePlayerPrefs.GetString("SavedNotification", string.Empty))
                ?? new List<SavedNotification>();
        }

        private static void Save()
        {
            SecurePlayerPrefs.SetString("SavedNotification", SerializeToString.XmlSerializeToString(savedNotification));
        }
    }
}
