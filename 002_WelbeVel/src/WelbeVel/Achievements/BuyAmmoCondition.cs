/*
 * Tracks one tier of a bought-ammo achievement. FirstTimeCreated fixes the target and projectile
 * type, and OnEnable subscribes to purchase events. Each matching purchase adds to currentAmount
 * and calls UpdateCondition. OnDisable unsubscribes, so purchases made while the condition is
 * disabled are not counted.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Counts rounds of one projectile type bought (EventManager.OnAmmoBought). The type, and a
    /// random or level based target, are picked once at creation and saved.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BuyAmmoCondition : AchievementCondition
    {
        [DataMember]
        public ProjectileType projectileType;

        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as BuyAmmoData;
                if (data != null)
                {
                    // With GenerateType.None the target is the data's fixed Amount, and the rolled
                    // maxAmount is not used. Any other generate type uses maxAmount. Data that is
                    // not BuyAmmoData gives a target of 0.
                    return data.GenerateType == GenerateType.None ? data.Amount : maxAmount;
                }
                return 0;
            }
        }

        public override string Description
        {
            get
            {
                // The tier text's "{x}" becomes the target followed by the type, for example a
                // target of 50 gives "50 " plus the enum name.
                return AchievementData.GetDescription(CurrentStar).Replace("{x}", MaxAmount.ToString() + " " + projectileType);
            }
        }

        public override void FirstTimeCreated()
        {
            var data = AchievementConditionData as BuyAmmoData;
            if (data != null)
            {
                // Data of another kind leaves both fields at their defaults.
                maxAmount = data.GetAmount();
                projectileType = data.GetProjectileType();
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            EventManager.OnAmmoBought += EventManager_OnAmmoBought;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            EventManager.OnAmmoBought -= EventManager_OnAmmoBought;
        }

        protected virtual void EventManager_OnAmmoBought(ProjectileType type, int amount)
        {
            // Other projectile types and zero or negative amounts are ignored, so the count can
            // only rise.
            if (type != projectileType || amount <= 0)
            {
                return;
            }
            currentAmount += amount;
            UpdateCondition();
        }
    }
}
