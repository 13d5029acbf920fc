using System;
using WelbeVel.TimeTools;

namespace WelbeVel.Backend.Player
{
    /// <summary>
    /// A power-up the player owns: how many are left to activate, and until when one is running.
    /// Saved by PowerUpsManager in the account's PowerUpsData.
    /// </summary>
    [Serializable]
    public partial class PowerUp
    {
        public PowerUpType Type;
        public int Amount;

        /// <summary>
        /// UTC time at which the running power-up ends; in the past when none runs.
        /// </summary>
        public DateTime ActiveUntil = DateTime.MinValue;

        public PowerUp()
        {
        }

        public PowerUp(PowerUpType type)
        {
            Type = type;
        }

        public bool Active
        {
            get { return RemainingTime > 0d; }
        }

        /// <summary>
        /// Seconds until the running power-up ends; 0 when none runs.
        /// </summary>
        public double RemainingTime
        {
            get { return Math.Max(0d, (ActiveUntil - ProtectedTime.GetUTCTime()).TotalSeconds); }
        }
    }
}
