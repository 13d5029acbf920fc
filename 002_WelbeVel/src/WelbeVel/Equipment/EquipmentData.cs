/*
 * Models an equipment item stored as a '%'-separated seed string of ID, type, rarity, level, tier,
 * experience and a purchased flag. Generate builds new seeds from a weighted random tier and
 * rarity plus a random perk split. Load parses a seed and derives the item's single stat from
 * type, tier, rarity and level. Upgrades spend experience against per-level thresholds from
 * CurrentUpgradeValue, and prices come from the same thresholds.
 */
using System;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Equipment
{
    [Serializable]
    public class EquipmentData : ItemData
    {
        public bool UsePercentage;

        public int Tier;
        public int RarityInt;
        public int Experience;

        public int Damage;
        public int Health;
        public int Speed;

        public bool Purchased;

        public EquipmentData()
        {

        }

        public EquipmentData(string seed, bool loadIcon = false)
        {
            Load(seed, loadIcon);
        }

        public static string Generate(int minTier = 0, int maxTier = 5, EquipmentType type = EquipmentType.NotAnEquip)
        {
            string _seed = string.Empty;

            //generate a new tier
            int _tier = 0;
            // Tier weights; only the slice from minTier up to but not including maxTier is used,
            // so maxTier cannot exceed 5.
            int[] _probability = new int[] {35, 30, 20, 10, 5};

            int _max = 0;
            for(int i = minTier; i < maxTier; i++)
            {
                _max += _probability[i];
            }

            // The int overload excludes the upper bound. For minTier 0 and maxTier 5, _max is 100,
            // and a roll of 40 passes 35 but not 65, so i is 1.
            float _random = UnityEngine.Random.Range(0, _max);
            int _summed = 0;
            for (int i = minTier; i < maxTier; i++)
            {
                _summed += _probability[i];
                if (_random < _summed)
                {
                    _tier = i;
                    break;
                }
            }
            // Stored tiers are 1-based, so i = 1 becomes tier 2. If minTier equals maxTier the
            // loop never runs and the tier is 1.
            _tier++;

            // rarity
            int _rarity = 0;
            _probability = new int[] {55, 25, 19, 1};

            // Rolls 0 to 100. With the <= test against cumulative weights 55, 80, 99 and 100,
            // rolls 0 to 55 give rarity 0, 56 to 80 give 1, 81 to 99 give 2, and only 100 gives 3.
            _random = UnityEngine.Random.Range(0, 101);

            _summed = 0;
            for (int i = 0; i < 4; i++)
            {
                _summed += _probability[i];
                if (_random <= _summed)
                {
                    _rarity = i;
                    break;
                }
            }

            // type
            EquipmentType _type = (type != EquipmentType.NotAnEquip) ? type : (EquipmentType)UnityEngine.Random.Range((int)EquipmentType.Cannon, (int)EquipmentType.Sail + 1);

            // Cannons get four perks and other types two. Each perk takes a random share of what
            // is left, and the last takes the remainder, so the shares add up to 1.
            float[] _perks = _type == EquipmentType.Cannon ? new float[4] : new float[2];
            int perkCount = _perks.Length;
            float _left = 1f;
            for(int i = 0; i < perkCount; i++)
            {
                if(i + 1 == perkCount)
                {
                    _perks[i] = _left;
                    break;
                }

                _random = UnityEngine.Random.Range(0f, _left);
                _perks[i] = _random;
                _left -= _random;
            }

            string _id = System.Guid.NewGuid().ToString();
            // New seeds start at level 0 and experience 0, unpurchased, with the perks as XML in
            // the seventh field, giving eight fields.
            _seed = _id + "%"
                + ((int)_type) + "%"
                + _rarity + "%"
                + "0%"
                + _tier
                + "%0%"
                + SerializeToString.XmlSerializeToString(_perks)
                + "%False";

            return _seed;
        }


        public override string Save()
        {
            string _seed = string.Empty;

            // Perks are not written back, so saved seeds have seven fields.
            _seed = ID + "%"
                + ((int)Type) + "%"
                + RarityInt + "%"
                + Level + "%"
                + Tier + "%"
                + Experience + "%"
                + Purchased.ToString();

            return _seed;
        }

        public override void Load(string seed, bool loadIcon = false)
        {
            // An empty seed leaves every field as it was.
            if (string.IsNullOrEmpty(seed))
            {
                Debug.LogError("Seed is not valid!");
                return;
            }

            var _values = seed.Split('%');
            int _number = 0;
            _id = _values[0];
            // A field that fails to parse becomes 0, because TryParse sets its out value to 0 on
            // failure.
            int.TryParse(_values[1], out _number);
            Type = (EquipmentType)_number;
            int.TryParse(_values[2], out _number);
            RarityInt = _number;
            Rarity = (EquipmentRarity)RarityInt;
            int.TryParse(_values[3], out _number);
            Level = _number;
            int.TryParse(_values[4], out _number);
            Tier = _number;
            int.TryParse(_values[5], out _number);
            Experience = _number;

            // WARRING: Assign values manually, in order, by hand. Do not change the order 
            // or add new fields before the already existent ones. cheers.
            if(_values.Length <= 7)
            {
                Purchased = _values[6] == "True" ? true : false;
            }else if(_values.Length >= 8)
            {
                Purchased = _values[7] == "True" ? true : false;
            }else
            {
                Purchased = false;
            }

            if (loadIcon)
            {
                // The icon is looked up by type and tier in the database.
                Icon = Database.Instance.GetEquipment(Type, Tier).Icon;
            }
            SetStats();
        }

        private void SetStats()
        {
            // Only the stat matching the type is set, and the others keep their values.
            int value = GetStats(Level);

            switch(Type)
            {
                case EquipmentType.Cannon:
                    Damage = value;
                    break;
                case EquipmentType.Sail:
                    Speed = value;
                    break;
                case EquipmentType.Hull:
                    Health = value;
                    break;
            }
        }

        public int GetStats(int level)
        {
            float _factor = 0.1f * level;
            // With Tier 2, rarity 1 and level 0, this is 2 × (4 + 1) × 1 = 10, giving a normalized
            // value of 5 and a value of 7.5. A cannon then gets round(30) = 30 and a sail round(6)
            // = 6.
            float _tierBase = 2f * (Tier * Tier + Mathf.Pow(RarityInt, 1.5f)) * (1f + _factor + _factor * _factor);
            float _normalized = _tierBase / 2f;

            float _value;
            switch (Type)
            {
                case EquipmentType.Cannon:
                    _value = _normalized + _normalized / 2;
                    return Mathf.RoundToInt(_value * 4f);
                case EquipmentType.Sail:
                    _value = _normalized + _normalized / 2;
                    return Mathf.RoundToInt(_value * 0.8f);
                case EquipmentType.Hull:
                    _value = _normalized + _normalized / 2;
                    return Mathf.RoundToInt(_value * 15f);
            }
            // Any type other than cannon, sail or hull has no stat.
            return 0;
        }

        public int GetDeltaStats(int level)
        {
            //First calculate the difference between the next level and the current.
            //This is to also add the ability to have some kind of preview what you are going to get
            int _value = GetStats(level);

            switch (Type)
            {
                case EquipmentType.Cannon:
                    _value -= Damage;
                    break;
                case EquipmentType.Sail:
                    _value -= Speed;
                    break;
                case EquipmentType.Hull:
                    _value -= Health;
                    break;
            }

            return _value;
        }

        public override int GetValue()
        {
            return CurrentUpgradeValue(Level);
        }

        public override int GetPrice()
        {
            int _value = CurrentUpgradeValue(Level + 1);
            // This is the cube of the next level's threshold over four, in integer math. For Tier
            // 2, rarity 1 and level 0, the threshold is 11, so 1331 / 4 = 332 and the purchase
            // price is 1660.
            return _value * _value * _value / 4;
        }

        public int GetPurchasePrice()
        {
            return GetPrice() * 5;
        }

        public void PreviewUpgrade(int value, out int level, out int exp)
        {
            int _level = Level;
            int _exp = Experience;
            int _previewExp = 0;

            // Example with Tier 2, rarity 1, level 0, 3 experience and value 10. Level 0 needs 5 -
            // 3 = 2, leaving 8 at level 1 with experience 0. Level 1 needs 11, so the 8 stays as
            // experience. A value of zero or less changes nothing.
            while (value > 0)
            {
                int _needed = CurrentUpgradeValue(_level) - _exp;
                if (value >= _needed)
                {
                    _level++;
                    value -= _needed;
                    _exp = 0;
                }
                else
                {
                    _previewExp = value;
                    value = 0;
                }
            }
            _exp += _previewExp;

            level = _level;
            exp = _exp;
        }

        public override void Upgrade(int value)
        {
            int _updatedLevel = 0;
            int _updatedExp = 0;
            PreviewUpgrade(value, out _updatedLevel, out _updatedExp);
    
            // Applying the preview and then SetStats keeps the stat in step with the new level.
            Level = _updatedLevel;
            Experience = _updatedExp;

            SetStats();
        }

        public int CurrentUpgradeValue(int level = -1)
        {
            // -1 means the item's current level.
            if (level == -1)
            {
                level = Level;
            }
            // Experience needed to finish the given level. For Tier 2 and rarity 1 this is 5 at
            // level 0 and 11 at level 1.
            int _value = Tier * 2 + RarityInt + 2 * level * (Tier + RarityInt);
            return _value;
        }

        public override bool IsBaseClass()
        {
            return false;
        }
    }
}
