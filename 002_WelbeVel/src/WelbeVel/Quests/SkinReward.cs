/*
 * Reward asset that unlocks one skin type and is displayed with a custom sprite and a localized
 * name term. Both claim overloads ignore the UI location, amount and key. They unlock the skin,
 * then call onComplete synchronously.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Quests
{
    [Serializable]
    [CreateAssetMenu(fileName = "Skin Reward", menuName = "Warships/Rewards/Skin Reward")]
    public class SkinReward : QuestReward
    {
        [SerializeField] protected SkinType Type;
        [SerializeField] protected Sprite _customSprite;
        [SerializeField, I2.Loc.TermsPopup] protected string _name = "TreasureChest/Skins";
        [SerializeField] protected int _amount = 1;

        public override string Key
        {
            get { return "Skin"; }
        }

        public override string Name
        {
            get { return I2.Loc.ScriptLocalization.Get(_name); }
        }

        public override string Amount
        {
            // The amount text is the localized skin label followed by a colon, not a number.
            get { return I2.Loc.ScriptLocalization.Get("Endless/Skin") + ":"; }
        }

        public override Sprite Icon
        {
            get
            {
                return _customSprite;
            }
        }

        public override float ImageScale
        {
            get
            {
                return 1.0f;
            }
        }

        public override void ClaimReward(UnityEngine.Vector3 UILocation, System.Action onComplete = null)
        {
            Claim();
            if (onComplete != null)
                onComplete();
        }

        public override void ClaimReward(UnityEngine.Vector3 UILocation, int amount, string key = "", System.Action onComplete = null)
        {
            Claim();
            if (onComplete != null)
                onComplete();
        }

        private void Claim()
        {
            // Unlocked skins are stored as an XML-serialized list under one secure prefs key. A
            // null result from deserialization becomes an empty list.
            var skins =
                SerializeToString.XmlDeserializeFromString<List<SkinType>>(SecurePlayerPrefs.GetString("SkinUnlocksGroups", string.Empty)) ??
                new List<SkinType>();

            // Claiming a skin that is already unlocked writes nothing, so the stored list holds
            // each type at most once.
            if (!skins.Contains(Type))
            {
                skins.Add(Type);
                SecurePlayerPrefs.SetString("SkinUnlocksGroups", SerializeToString.XmlSerializeToString(skins));
            }
        }
    }
}
