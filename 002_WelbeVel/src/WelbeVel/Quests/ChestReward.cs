/*
 * Describes a treasure chest quest reward. The chest id chosen in the inspector is looked up in
 * the global treasury list to get its display name and icon, and a custom sprite, when set,
 * replaces that icon. Claiming builds TreasureInfo records and passes them to
 * TreasureSceneLoaderUI.OpenTreasure. A reward can be claimed on its own, or several can be
 * claimed as one batch gathered through GetCombinedItem.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.Pirates.Enums;
using System.Linq;

namespace WelbeVel.Quests
{
    [CreateAssetMenu(fileName = "Chest Reward", menuName = "Warships/Rewards/Chest Reward")]
    [System.Serializable]
    public class ChestReward : QuestReward
    {
        [SerializeField, TreasureChestId]
        protected string _name;
        [SerializeField]
        protected Sprite _customSprite;
        [SerializeField]
        protected int _amount = 1;
        /// <summary>
        /// Passed through to TreasureInfo.CustomLevel on a single claim and stays -1 unless
        /// something assigns it.
        /// </summary>
        [HideInInspector]
        public int CustomLevel = -1;

        public override string Name
        {
            get
            {
                // An id with no matching chest gives an empty name rather than null.
                var item = Database.Instance.GlobalTreasuryItems.GetTreasureChest(_name);
                if (item != null)
                {
                    return item.ItemName;
                }
                else
                    return string.Empty;
            }
        }

        public override string Key
        {
            get
            {
                return "Chest";
            }
        }

        public override string Amount
        {
            get
            {
                return "X" + _amount;
            }
        }

        public override Sprite Icon
        {
            get
            {
                // A custom sprite takes priority; otherwise the chest's own icon is used, and if
                // no chest matches, the null custom sprite is returned.
                if (_customSprite == null)
                {
                    var item = Database.Instance.GlobalTreasuryItems.GetTreasureChest(_name);
                    if (item != null)
                    {

                        return item.Icon;
                    }
                }
                return _customSprite;
            }
        }

        /// <summary>
        /// Works like Icon but looks the chest up by the given key instead of _name; amount is not
        /// used.
        /// </summary>
        public override Sprite GetIcon(string key, int amount = 0)
        {
            if (_customSprite == null)
            {
                var item = Database.Instance.GlobalTreasuryItems.GetTreasureChest(key);
                if (item != null)
                {
                    return item.Icon;
                }
            }
            return _customSprite;
        }

        public override string GetName(string key, int amount = 0)
        {
            var item = Database.Instance.GlobalTreasuryItems.GetTreasureChest(key);
            if (item != null)
            {
                return item.ItemName;
            }
            else
                return string.Empty;
        }

        public override bool CanCombine
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Each combinable chest reward adds one TreasureInfo, and the list overload of ClaimReward
        /// expects every combined item to be one of these.
        /// </summary>
        public override object GetCombinedItem()
        {
            var data = new TreasureInfo();
            return new TreasureInfo
            {
                Name = _name,
                Amount = _amount,
            };
        }

        public override void ClaimReward(List<object> combineItems, Vector3 UILocation, Action onComplete = null)
        {
            // Enumerable.Cast throws InvalidCastException if any combined item is not a
            // TreasureInfo, so only chest rewards should be combined into this list.
            TreasureSceneLoaderUI.OpenTreasure(combineItems.Cast<TreasureInfo>().ToArray(), onComplete);
        }

        public override void ClaimReward(Vector3 UILocation, Action onComplete = null)
        {
            // Claims the chest and amount set in the inspector through the keyed overload below.
            ClaimReward(UILocation, _amount, _name, onComplete);
        }

        public override void ClaimReward(Vector3 UILocation, int amount, string key = "", Action onComplete = null)
        {
            var info = new TreasureInfo();
            info = new TreasureInfo();

            // The id match ignores letter case, and the key is then replaced by the chest's stored
            // Id spelling; an unknown key falls back to the "Normal" chest, so a claim still opens
            // a chest instead of failing.
            var ch = Database.Instance.GlobalTreasuryItems.TreasureChest.Find(a => a.Id.ToLower() == key.ToLower());

            key = ch != null ? ch.Id : "Normal";
            info.Name = key;
            info.Amount = amount;
            info.CustomLevel = CustomLevel;

            TreasureSceneLoaderUI.OpenTreasure(info, onComplete);
        }
    }
}
