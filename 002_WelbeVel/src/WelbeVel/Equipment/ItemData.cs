using System;
using UnityEngine;

namespace WelbeVel.Equipment
{
    /// <summary>
    /// A saved equipment item: its id, kind, rarity and level, kept as a seed string (Save/Load).
    /// A plain ItemData without an id is an empty slot; EquipmentData is the real item.
    /// </summary>
    [Serializable]
    public partial class ItemData
    {
        [SerializeField] protected string _id = string.Empty;

        public EquipmentType Type;
        public EquipmentRarity Rarity;
        public int Level;

        [NonSerialized] public Sprite Icon;

        public string ID
        {
            get { return _id; }
        }

        /// <summary>
        /// An item without an id holds nothing (an empty slot).
        /// </summary>
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(_id); }
        }

        /// <summary>
        /// The seed that Load reads back.
        /// </summary>
        public virtual string Save()
        {
            return _id;
        }

        public virtual void Load(string seed, bool loadIcon = false)
        {
            _id = seed ?? string.Empty;
        }

        /// <summary>
        /// What the item is worth; a plain item is worth nothing.
        /// </summary>
        public virtual int GetValue()
        {
            return 0;
        }

        /// <summary>
        /// The price of the item's next upgrade; a plain item costs nothing.
        /// </summary>
        public virtual int GetPrice()
        {
            return 0;
        }

        /// <summary>
        /// Raises the item by value levels.
        /// </summary>
        public virtual void Upgrade(int value)
        {
            Level += value;
        }

        /// <summary>
        /// True for a plain ItemData, which EquipmentManager replaces by a typed empty item.
        /// </summary>
        public virtual bool IsBaseClass()
        {
            return true;
        }
    }
}
