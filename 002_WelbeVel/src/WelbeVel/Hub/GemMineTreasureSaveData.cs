/*
 * Persists a treasure counter in secure player prefs as XML. It earns one treasure per fixed
 * number of days, up to a cap. Time marks the start of the current earning period; UpdateTime
 * advances it by whole periods, adds those to Amount, and exposes how long until the next one.
 */
using System;
using System.Linq;
using UnityEngine;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.Tools;

namespace WelbeVel.Hub
{
    [Serializable]
    public class GemMineTreasureSaveData
    {
        public long Time;
        public int Amount;

        [System.Xml.Serialization.XmlIgnore]
        public double CheatTime { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan RemainingTime { get; protected set; }

        [System.Xml.Serialization.XmlIgnore]
        public float NormalizedTime { get; protected set; }

        public void ResetTime()
        {
            Time = ProtectedTime.GetUTCTime().Ticks;
            Save(this);
        }

        public void UpdateTime(int maxDays, int MaxTreasures)
        {
            int savedAmount = Amount;

            long now = ProtectedTime.GetUTCTime().AddMinutes(CheatTime).Ticks;

            // A saved start later than the current clock resets the period to now instead of
            // awarding anything.
            if (Time > now)
            {
                Debug.Log("Some one cheated the time :(");
                ResetTime();
            }

            TimeSpan difference = new TimeSpan(now - Time);
            // Counts whole periods elapsed and keeps the partial one. Example: maxDays 7 with 16
            // days elapsed gives count 2. Time then moves 14 days ahead, Amount rises by 2 up to
            // MaxTreasures, and RemainingTime comes out as 5 days.
            int count = Mathf.Max((int)Math.Floor(difference.TotalDays / maxDays), 0);

            Time += TimeSpan.FromDays(count * maxDays).Ticks;

            Amount += count;
            Amount = Mathf.Clamp(Amount, 0, MaxTreasures);

            // Writes only when the treasure count actually changed.
            if (savedAmount != Amount)
                Save(this);

            RemainingTime = new TimeSpan(Time + TimeSpan.FromDays(maxDays).Ticks - now);
            NormalizedTime = (float)difference.Ticks / (float)TimeSpan.FromDays(maxDays).Ticks;
        }

        public static GemMineTreasureSaveData Load()
        {
            // A null deserialization result yields a fresh instance with zero Time and Amount.
            return SerializeToString.XmlDeserializeFromString<GemMineTreasureSaveData>(
                SecurePlayerPrefs.GetString(nameof(GemMineTreasureSaveData), string.Empty)) ?? new GemMineTreasureSaveData();
        }

        public void Save()
        {
            Save(this);
        }

        public static void Save(GemMineTreasureSaveData TreasureSaveData = null)
        {
            // With no argument, the stored data is loaded and written back as it is.
            if (TreasureSaveData == null)
                TreasureSaveData = Load();

            SecurePlayerPrefs.SetString(nameof(GemMineTreasureSaveData), SerializeToString.XmlSerializeToString(TreasureSaveData));
            SecurePlayerPrefs.Save();
        }
    }
}
