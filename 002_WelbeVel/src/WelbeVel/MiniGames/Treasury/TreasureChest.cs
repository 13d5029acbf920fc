using System;
using I2.Loc;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// One kind of chest: its id, name and icon, how long it takes to unlock (WaitTime, seconds),
    /// how rare it is, and what it holds when opened: TotalTreasureItems rewards of the supported
    /// types whose rarity lies between RarityMinItems and RarityMaxItems.
    /// </summary>
    [Serializable]
    public class TreasureChest : IRarity
    {
        [SerializeField]
        protected string _id;
        [SerializeField, TermsPopup]
        protected string _name;
        [SerializeField]
        protected Sprite _icon;

        [Header("Rarity")]
        [SerializeField]
        protected int _rarity = 10;
        [SerializeField]
        protected int _weight = 25;

        [Header("Content")]
        public float WaitTime;
        public int TotalTreasureItems = 3;
        public int RarityMinItems;
        public int RarityMaxItems = 100;
        /// <summary>
        /// Type names of the TreasureItem subclasses this chest may hold; none means all.
        /// </summary>
        public string[] SupportedTypes = new string[0];

        public string Id { get { return _id; } }
        public string ItemName { get { return ScriptLocalization.Get(_name); } }
        public Sprite Icon { get { return _icon; } }
        public int Rarity { get { return _rarity; } }
        public int Weight { get { return _weight; } }
        public bool IsRandomItem { get { return true; } }

        public Type[] GetSupportedTypes()
        {
            return SupportedTypes.GetSupportedTypes();
        }
    }
}
