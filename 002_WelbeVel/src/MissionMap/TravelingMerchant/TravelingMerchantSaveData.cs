/*
 * Persisted merchant schedule, in UTC ticks from ProtectedTime: a spawn time, an end time set once
 * the spawn time passes, and a RandomDeal value rerolled each cycle.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;
using WelbeVel.TimeTools;

namespace MissionMap.TravelingMerchant
{
    [Serializable]
    [DataContract]
    public class TravelingMerchantSaveData
    {
        [DataMember] public long NextSpawnTime;
        [DataMember] public bool HasEndTime;
        [DataMember] public long EndTime;
        [DataMember] public float RandomDeal;

        public TravelingMerchantSaveData()
        {
        }

        /// <summary>
        /// A call with no arguments picks the empty constructor, not this one. Example: minutes 1
        /// puts NextSpawnTime one minute ahead and leaves HasEndTime false and EndTime 0.
        /// </summary>
        public TravelingMerchantSaveData(int minutes = 0)
        {
            NextSpawnTime = ProtectedTime.GetUTCTime().AddMinutes(minutes).Ticks;
            RandomDeal = UnityEngine.Random.value;
        }

        public bool Active()
        {
            var time = ProtectedTime.GetUTCTime();
            // Both comparisons are strict, and with EndTime 0 this is never true, so UpdateTime
            // must set the end time first.
            return NextSpawnTime < time.Ticks && EndTime > time.Ticks;
        }

        /// <summary>
        /// Once the spawn time has passed without an end time, sets EndTime to now plus 5 hours and
        /// returns true. After EndTime passes, schedules the next spawn 2 or 3 days ahead (the
        /// integer Range excludes 4), rerolls the deal and returns true. Otherwise it returns
        /// false.
        /// </summary>
        public bool UpdateTime()
        {
            var time = ProtectedTime.GetUTCTime();
            if (NextSpawnTime < time.Ticks)
            {
                if (!HasEndTime)
                {
                    EndTime = time.AddHours(5).Ticks;
                    HasEndTime = true;
                    return true;
                }

                if (EndTime < time.Ticks)
                {
                    NextSpawnTime = time.AddDays(UnityEngine.Random.Range(2, 4)).Ticks;
                    RandomDeal = UnityEngine.Random.value;
                    HasEndTime = false;
                    return true;
                }
            }

            return false;
        }
    }
}
