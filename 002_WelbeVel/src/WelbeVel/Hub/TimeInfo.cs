/*
 * Tracks a countdown to a saved end tick over a window of MaxHours, with a minute offset for
 * testing. Call UpdateTime before reading the derived values.
 */
using System;
using WelbeVel.TimeTools;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A quick class for calculations
    /// </summary>
    public class TimeInfo
    {
        public double CheatMinutes;

        public double MaxHours;

        public TimeInfo(long savedTime, double maxHours)
        {
            MaxHours = maxHours;
            SavedTime = savedTime;
        }

        public long RemainingTime { get; protected set; }

        public double NormalizedTime { get; protected set; }

        public double NormalizedTimeInvert => -NormalizedTime + 1;

        public TimeSpan TimeSpan => new TimeSpan(RemainingTime);

        public long SavedTime { get; protected set; }

        public void UpdateTime()
        {
            // Remaining time never drops below zero, and NormalizedTime is its share of the
            // window. So 6 h left of 24 gives 0.25, and NormalizedTimeInvert 0.75.
            RemainingTime = Math.Max(SavedTime - ProtectedTime.GetUTCTime().AddMinutes(CheatMinutes).Ticks, 0);
            NormalizedTime = (double)RemainingTime / (double)TimeSpan.FromHours(MaxHours).Ticks;
        }
    }
}
