using System;
using System.Xml.Serialization;
using WelbeVel.PowerUp;
using WelbeVel.TimeTools;

namespace WelbeVel.Backend.Player
{
    /// <summary>
    /// A power-up the player owns: how many are left to activate, and until when one is running.
    /// The running time is saved by PowerUpsManager in the account's PowerUpsData; the amount is the
    /// one the power-up store (PowerUpManager, which the shop fills) holds under the type's name.
    /// </summary>
    [Serializable]
    public partial class PowerUp
    {
        public PowerUpType Type;

        [XmlIgnore]
        public int Amount
        {
            get { return Info.Amount; }
            set
            {
                PowerUpItemInfo info = Info;
                info.Amount = value;
                PowerUpManager.SetPowerUpItem(info);
            }
        }

        /// <summary>
        /// The store's entry for this type, or a new one not yet stored.
        /// </summary>
        private PowerUpItemInfo Info
        {
            get
            {
                string id = Type.ToString();
                for (int i = 0; ; i++)
                {
                    PowerUpItemInfo info = PowerUpManager.GetPowerUpItem(i);
                    if (info.Id == null || info.Id == id)
                    {
                        info.Id = id;
                        return info;
                    }
                }
            }
        }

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
