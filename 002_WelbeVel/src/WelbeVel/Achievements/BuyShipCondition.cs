/*
 * Counts ships the player has unlocked, apart from those that are unlocked from the start. Owned
 * ship IDs are gathered from the database and from unlock events, and progress is their count
 * minus AmountOffset. The target comes from the BuyShipData of the current star.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using UnityEngine;

using WelbeVel.Garage;
using WelbeVel.Quests;

namespace WelbeVel.Achievements
{
    [Serializable]
    [DataContract]
    public class BuyShipCondition : AchievementCondition
    {
        public override int MaxAmount
        {
            get
            {
                AchievementConditionData achievementCondition = AchievementData.GetAchievementCondition(CurrentStar);
                BuyShipData buyShipData = achievementCondition as BuyShipData;
                if (buyShipData != null)
                {
                    return buyShipData.Amount;
                }
                return 0;
            }
        }
        public override int CurrentAmount
        {
            get
            {
                // For example, 5 owned ships with an offset of 2 give 3; the result never drops
                // below 0.
                return Mathf.Max(this.OwndedShips.Count - this.AmountOffset, 0);
            }
        }
        /// <summary>
        /// Number of owned ships already counted toward earlier stars.
        /// </summary>
        [DataMember]
        public int AmountOffset;
        [DataMember]
        public List<string> OwndedShips = new List<string>();
        /// <summary>
        /// Gives the target condition an offset of this star's target plus the current offset,
        /// clamped to the owned count. For example, Amount 3, offset 0 and 5 owned give an offset
        /// of 3, so the next star starts at 2. Refreshing first makes the owned count current.
        /// </summary>
        public override void Copy(ref AchievementCondition achievementCondition)
        {
            RefreshCondition();
            BuyShipCondition buyShipCondition = achievementCondition as BuyShipCondition;
            buyShipCondition.AmountOffset = UnityEngine.Mathf.Clamp(MaxAmount + AmountOffset, 0, OwndedShips.Count);
        }
        public override void OnEnable()
        {
            base.OnEnable();
            // Ships unlocked before this condition was enabled are added before the first progress
            // check.
            RefreshCondition();
            UpdateCondition();

            HubEvents.OnUnlockShip += this.EventManager_OnUnlockShip;
        }

        public override void RefreshCondition()
        {
            foreach (Database.Ship playerWeapon in Singleton<Database>.Instance.Ships)
            {
                if (playerWeapon != null)
                {
                    Singleton<Database>.Instance.InitShip(playerWeapon);
                    ShipObject shipObject = playerWeapon.Prefab.GetComponent<ShipObject>();
                    if (shipObject != null)
                    {
                        PlayerShipData playerShipData = shipObject.ShipData as PlayerShipData;
                        // Ships whose UnlockType is Unlocked are skipped, so they never count
                        // toward progress.
                        if (playerShipData != null && playerShipData.UnlockType != UnlockType.Unlocked)
                        {
                            ShipStats shipStats = playerShipData.GetShipStats();
                            if (shipStats != null && shipStats.Unlocked && !OwndedShips.Contains(playerWeapon.ID))
                            {
                                OwndedShips.Add(playerWeapon.ID);
                            }
                        }
                    }
                }
            }
        }

        public override void OnDisable()
        {
            base.OnDisable();

            HubEvents.OnUnlockShip -= this.EventManager_OnUnlockShip;
        }

        /// <summary>
        /// Adds the ship without duplicates, marks its stats unlocked, then re-checks progress.
        /// </summary>
        protected virtual void EventManager_OnUnlockShip(string shipName)
        {
            if (!this.OwndedShips.Contains(shipName))
            {
                this.OwndedShips.Add(shipName);
            }
            var shipData = Singleton<Database>.Instance.GetShipData(shipName);
            var shipStats = shipData.GetShipStats();
            shipStats.Unlocked = true;
            UpdateCondition();
        }
    }
}
