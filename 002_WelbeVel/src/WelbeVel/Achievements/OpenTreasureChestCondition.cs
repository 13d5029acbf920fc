/*
 * OpenTreasureChestCondition counts chest openings that match a chest or chest category stored in
 * chestName. Opening events are handled from OnEnable to OnDisable, not only on battle maps. For
 * random tiers, both the target and chestName are drawn once at creation. ResetClaimAmount decides
 * whether progress survives a move to a new condition.
 */
namespace WelbeVel.Achievements
{
    using System;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using WelbeVel.MiniGames.Treasury;

    [Serializable]
    [DataContract]
    public class OpenTreasureChestCondition : AchievementCondition
    {
        /// <summary>
        /// chestName is persisted with the DataContract. It holds either a chest category id or a
        /// chest id, and opening events and the description are both matched against it.
        /// </summary>
        [DataMember] public string chestName;

        public override string Description
        {
            get
            {
                // When the database has no chest for chestName, the suffix falls back to "
                // Normal". The {x} placeholder then shows, for example, "5 Normal".
                var name = Singleton<Database>.Instance.GlobalTreasuryItems.GetTreasureChest(chestName);
                var symbol = name != null ? " " + name.ItemName :" Normal";

                return AchievementData.GetDescription(CurrentStar).Replace("{x}", MaxAmount.ToString() + symbol);
            }
        }

        /// <summary>
        /// Progress resets unless both conditions hold chest data and the new one's fixed chest is
        /// the chest kept here. A new random tier draws its chest only after this check, so it
        /// always resets.
        /// </summary>
        public override bool ResetClaimAmount(AchievementCondition achievementCondition)
        {
            var a = achievementCondition.AchievementConditionData as OpenTreasureChestData;
            var b = AchievementConditionData as OpenTreasureChestData;

            if (a && b)
                return (a.UseRandom && a.ChestCategorys.Length != 0) || chestName != a.Chest.Id;
            return true;
        }

        /// <summary>
        /// The target and chestName are both drawn here, once, from the tier's data.
        /// </summary>
        public override void FirstTimeCreated()
        {
            var data = AchievementConditionData as OpenTreasureChestData;
            if (data != null)
            {
                maxAmount = data.GetAmount();
                chestName = data.GetChestName();
            }
        }

        /// <summary>
        /// The stored amount applies only when UseRandom is set. Otherwise the asset's fixed Amount
        /// is used, or 0 when the tier holds other data.
        /// </summary>
        public override int MaxAmount
        {
            get
            {
                var data = AchievementConditionData as OpenTreasureChestData;
                if (data != null)
                {
                    if (data.UseRandom)
                        return maxAmount;
                    return data.Amount;
                }
                return 0;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Subscribing here, not on a map, means chests opened anywhere while the condition is
            // enabled can count.
            OpenTreasureAnimation.OnOpenComplete += EventManager_OnOpenComplete;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            OpenTreasureAnimation.OnOpenComplete -= EventManager_OnOpenComplete;
        }

        protected virtual void EventManager_OnOpenComplete(string chestId, List<TreasureItem> currentRewards)
        {
            var data = AchievementConditionData as OpenTreasureChestData;
           
            // This searches the categories for one whose Id equals chestName. It finds one only
            // when chestName came from a category draw.
            var chestCategory = Array.Find(data.ChestCategorys, a=>a.Id == chestName);

            string[] chestNames;

            // A matching category is used only for random tiers. Every other case falls back to
            // the fixed chest's name list.
            if (chestCategory != null && data.UseRandom)
                chestNames = chestCategory.ChestNames;
            else
                chestNames = data.Chest.ChestNames;
                
            // The opened chest counts if its id is in the list. An empty list accepts only the id
            // "Normal".
            if (Array.Find(chestNames, a => a == chestId) != null ||( chestNames.Length == 0 && chestId =="Normal"))
            {
                currentAmount ++;
                UpdateCondition();
            }
        }
    }
}
