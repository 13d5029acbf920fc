/*
 * Grants a treasure chest as a push-notification reward. The key picks a chest from the global
 * treasury items, which supplies the icon and display name. Unknown keys fall back to a default
 * sprite and a free-chest label. On claim it builds a TreasureInfo from the chest id, the parsed
 * amount and CustomLevel, and opens the treasure scene with it.
 */
using I2.Loc;
using UnityEngine;
using WelbeVel.MiniGames.Treasury;

namespace WelbeVel.PushNotificationRewards
{
    public class PushChestReward : PushReward
    {
        [SerializeField]
        protected Sprite _defaultSprite;
        [SerializeField, TermsPopup]
        protected string _chestName = "TreasureChest/Chest";
        [SerializeField, TermsPopup]
        protected string _freeChestName = "IAP Screen/FreeChest";

        /// <summary>
        /// Copied into every TreasureInfo this reward opens; it stays -1 unless something assigns
        /// it.
        /// </summary>
        [HideInInspector]
        public int CustomLevel = -1;

        public override string Key
        {
            get
            {
                return "Chest";
            }
        }

        /// <summary>
        /// Returns the matched chest's icon; an empty or unknown key yields _defaultSprite.
        /// </summary>
        public override Sprite GetIcon(string key, string value)
        {
            var chest = Singleton<Database>.Instance.GlobalTreasuryItems.GetTreasureChest(key);
            if (chest != null)
            {
                return chest.Icon;
            }

            return _defaultSprite;
        }

        public override string GetName(string key, string value)
        {
            var chest = Singleton<Database>.Instance.GlobalTreasuryItems.GetTreasureChest(key);
            if (chest != null)
            {
                // Chest name plus the localized chest term, separated by one space.
                return chest.ItemName + " " + ScriptLocalization.Get(_chestName);
            }

            return ScriptLocalization.Get(_freeChestName);
        }

        public override void ClaimReward(Vector3 UILocation, string amount, string key = "", System.Action onComplete = null)
        {
            TreasureInfo uiParameter = new TreasureInfo();
            uiParameter = new TreasureInfo();
            var chest = Singleton<Database>.Instance.GlobalTreasuryItems.GetTreasureChest(key);
            // Unmatched keys, including the default empty key, open the "Normal" chest.
            key = chest != null ? chest.Id : "Normal";
            uiParameter.Name = key;
            // A non-numeric amount such as "" or "abc" opens a single chest.
            if (!int.TryParse(amount, out uiParameter.Amount))
            {
                uiParameter.Amount = 1;
            }

            uiParameter.CustomLevel = CustomLevel;
            TreasureSceneLoaderUI.OpenTreasure(uiParameter, onComplete);
        }
    }
}
