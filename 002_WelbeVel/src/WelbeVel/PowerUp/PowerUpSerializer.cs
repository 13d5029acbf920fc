/*
 * Stores power-up state as one JSON string under the SecurePlayerPrefs key "PowerUpSaveData": a
 * list of slot ids and a list of per-item amounts. PowerUpManager loads it on first use and keeps
 * it in a static field shared by every call. Each slot or item change writes the whole object
 * back. Reset is hooked to OnDeleteAllSaveData and drops the cached copy so that the next call
 * reloads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.PowerUp
{
    [Serializable, DataContract]
    public class PowerUpSaveData
    {
        [DataMember]
        public List<string> Slots = new List<string>();

        [DataMember]
        public List<PowerUpItemInfo> Items = new List<PowerUpItemInfo>();
    }

    [Serializable, DataContract]
    public class PowerUpItemInfo
    {
        [DataMember]
        public string Id;

        [DataMember]
        public int Amount;

        /// <summary>
        /// Not a DataMember, so it is not saved. Lookups fill it from PowerUpData by Id.
        /// </summary>
        public PowerUpItem PowerUpItem;
    }

    public static class PowerUpManager
    {
        /// <summary>
        /// Limits the slot list in CanAddPowerUp. The shop UI also uses it as the amount cap and
        /// the purchase size.
        /// </summary>
        public const int MaxSlots = 3;

        public static PowerUpData PowerUpData => Singleton<Database>.Instance.PowerUpData;
        private static PowerUpSaveData _powerUpSaveData;

        public static bool CanAddPowerUp(PowerUpItem powerUpItem)
        {
            if (powerUpItem == null)
            {
                return false;
            }

            return CanAddPowerUp(powerUpItem.SaveId);
        }

        public static bool CanAddPowerUp(string id)
        {
            Load();

            // Returns true for a free null slot or an id already in a slot. Otherwise the list
            // must still be shorter than MaxSlots. For example, ["a","b","c"] with "d" gives
            // false.
            var slots = _powerUpSaveData.Slots;
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i] == null)
                {
                    return true;
                }

                if (slots[i] == id)
                {
                    return true;
                }
            }

            return slots.Count < MaxSlots;
        }

        public static List<string> GetSlots()
        {
            Load();
            return _powerUpSaveData.Slots;
        }

        public static void AddToSlot(PowerUpItem powerUpItem, int index)
        {
            AddToSlot(powerUpItem.SaveId, index);
        }

        public static void AddToSlot(string id, int index)
        {
            Load();

            // This equals max(index + 1 - Count, 0). With Count 1 and index 2, two nulls are
            // appended, then Slots[2] is set.
            var count = Math.Max(-(_powerUpSaveData.Slots.Count - (index + 1)), 0);
            for (int i = 0; i < count; i++)
            {
                _powerUpSaveData.Slots.Add(null);
            }

            _powerUpSaveData.Slots[index] = id;

            Save();
        }

        public static PowerUpItemInfo GetPowerUpItem(int index)
        {
            Load();

            // An index past the end returns a new empty info that is not stored.
            if (index < _powerUpSaveData.Items.Count)
            {
                var item = _powerUpSaveData.Items[index];
                item.PowerUpItem = PowerUpData.GetPowerUp(item.Id);
                return item;
            }

            return new PowerUpItemInfo();
        }

        public static void SetPowerUpItem(PowerUpItemInfo itemInfo)
        {
            Load();

            // Matches by Id. A matching entry is replaced, otherwise the info is appended, and
            // then everything is saved.
            var index = _powerUpSaveData.Items.FindIndex(a => a.Id == itemInfo.Id);

            if (index == -1)
            {
                _powerUpSaveData.Items.Add(itemInfo);
            }
            else
            {
                _powerUpSaveData.Items[index] = itemInfo;
            }

            Save();
        }

        public static PowerUpItemInfo GetPowerUpInfo(PowerUpItem powerUpItem)
        {
            Load();

            // A missing entry is created with Amount 0 and added to the cached list. It is not
            // saved here and is only written at the next Save.
            var item = _powerUpSaveData.Items.Find(a => a.Id == powerUpItem.SaveId);
            if (item != null)
            {
                // Entries read from JSON have no PowerUpItem link, so it is filled in on first
                // lookup.
                if (item.PowerUpItem == null)
                {
                    item.PowerUpItem = PowerUpData.GetPowerUp(item.Id);
                }
                return item;
            }

            item = new PowerUpItemInfo()
            {
                Id = powerUpItem.SaveId,
                PowerUpItem = powerUpItem
            };
            _powerUpSaveData.Items.Add(item);
            return item;
        }

        private static void Load()
        {
            if (_powerUpSaveData != null)
            {
                return;
            }

            // Subscribed on each fresh load. Reset unsubscribes, so each loaded copy holds at most
            // one subscription.
            SecurePlayerPrefs.OnDeleteAllSaveData += Reset;
            // If deserialization returns null, an empty save object is used instead.
            _powerUpSaveData = SecurePlayerPrefs.GetString("PowerUpSaveData", string.Empty).JsonDeserializeFromString<PowerUpSaveData>(Newtonsoft.Json.TypeNameHandling.None) ?? new PowerUpSaveData();
        }

        private static void Save()
        {
            SecurePlayerPrefs.SetString("PowerUpSaveData", _powerUpSaveData.JsonSerializeToString(Newtonsoft.Json.TypeNameHandling.None));
        }

        private static void Reset()
        {
            SecurePlayerPrefs.OnDeleteAllSaveData -= Reset;
            _powerUpSaveData = null;
        }
    }
}
