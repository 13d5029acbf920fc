using System;
using System.Diagnostics;

namespace WelbeVel.TimeTools
{
    /// <summary>
    /// The game's clock for timers, offers and rewards. It takes the device's UTC time once and
    /// then runs on a monotonic stopwatch, so changing the device clock during a session does not
    /// move it. ForceTimeUpdate takes the device time again. CheatTime (minutes) is added on top.
    /// </summary>
    public class ProtectedTime
    {
        private static ProtectedTime _instance;

        public static ProtectedTime Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProtectedTime();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Minutes added to the clock, set from the cheat menu.
        /// </summary>
        public int CheatTime;

        private DateTime _syncedUtcTime;
        private readonly Stopwatch _sinceSync = new Stopwatch();

        protected ProtectedTime()
        {
            Sync();
        }

        public static DateTime GetUTCTime()
        {
            ProtectedTime time = Instance;
            return time._syncedUtcTime.Add(time._sinceSync.Elapsed).AddMinutes(time.CheatTime);
        }

        /// <summary>
        /// Takes the device's UTC time again as the clock's base.
        /// </summary>
        public static void ForceTimeUpdate()
        {
            Instance.Sync();
        }

        private void Sync()
        {
            _syncedUtcTime = DateTime.UtcNow;
            _sinceSync.Restart();
        }
    }
}
