/*
 * Keeps a list of special-offer groups shared by the whole process, each an Id with an expiry
 * stored as ticks, and persists it as XML in PlayerPrefs under the "GlobalSpecialOffers" key.
 * Every public method calls Load first, which reads the list once and prunes expired entries.
 * Subscribe and Unsubscribe then write the whole list back through Save. Expiry is compared
 * against DateTime.UtcNow.Ticks, so times passed in are read as UTC ticks.
 */
using System;
using System.Collections.Generic;
using WelbeVel.Serialize;
using UnityEngine;
using WelbeVel.RemoteConfig;
using WelbeVel.Analytics;
using WelbeVel.IAP.Products;

namespace WelbeVel.IAP.SpecialOffers
{
    public static class GlobalSpecialOffers
    {
        /// <summary>
        /// Saved things values
        /// </summary>
        [Serializable]
        public class SpecialOfferInfo
        {
            public string Id;
            public long Time;
        }

        /// <summary>
        /// Null until the first Load; after that it is the in-memory copy that Save writes out.
        /// </summary>
        private static List<SpecialOfferInfo> _groups;

        private static void Load()
        {
            if (_groups == null)
            {
                _groups = PlayerPrefs.GetString("GlobalSpecialOffers", string.Empty).XmlDeserializeFromString<List<SpecialOfferInfo>>() ?? new List<SpecialOfferInfo>();

                //Remove expired groups
                for (int i = _groups.Count - 1; i >= 0; i--)
                {
                    // An entry expires once its Time is earlier than the current UTC tick; an
                    // equal tick still counts as live.
                    if (_groups[i].Time - DateTime.UtcNow.Ticks < 0)
                        _groups.RemoveAt(i);
                }
            }
        }

        private static void Save()
        {
            PlayerPrefs.SetString("GlobalSpecialOffers", _groups.XmlSerializeToString());
        }

        public static void Subscribe(string IAPGroup, DateTime time)
        {
            Subscribe(IAPGroup, time.Ticks);
        }

        /// <summary>
        /// Appends without checking for an existing Id, so a group can be listed twice; lookups
        /// then find the earliest entry.
        /// </summary>
        public static void Subscribe(string IAPGroup, long time)
        {
            Load();

            SpecialOfferInfo data = new SpecialOfferInfo();
            data.Id = IAPGroup;
            data.Time = time;
            _groups.Add(data);

            Save();
        }

        public static void Unsubscribe(string IAPGroup)
        {
            Load();
            
            // Removes only the first entry with this Id.
            int index = _groups.FindIndex(a => a.Id == IAPGroup);
            if (index != -1)
                _groups.RemoveAt(index);

            Save();
        }

        public static SpecialOfferInfo GetGroup(string IAPGroup)
        {
            Load();

            int index = _groups.FindIndex(a => a.Id == IAPGroup);
            if (index == -1)
                return null;

            // This removal changes only the in-memory list; it reaches PlayerPrefs with the next
            // Save.
            if (_groups[index].Time - DateTime.UtcNow.Ticks < 0)
            {
                _groups.RemoveAt(index);
                return null;
            }

            return _groups[index];
        }
        
        public static bool IsActive(string IAPGroup)
        {
            return GetGroup(IAPGroup) != null;
        }
    }
}
