using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// A flag from the database. The flag is picked when the value is assigned; opening the chest
    /// unlocks it by adding its id to the saved list under SaveID. A flag is worth its fixed
    /// value whatever gold is offered.
    /// </summary>
    public class FlagsTreasure : TreasureItem
    {
        [SerializeField]
        protected int _fixedValue = 100;

        protected Database.Flag _currentFlag;

        protected virtual string SaveID
        {
            get { return "FlagUnlocks"; }
        }

        public override int Amount
        {
            get { return 1; }
        }

        public override int GetFixedValue()
        {
            return _fixedValue;
        }

        public override int AssignValue(int gold)
        {
            // Integer Random.Range excludes the upper bound.
            var flags = Singleton<Database>.Instance.Flags;
            _currentFlag = flags[Random.Range(0, flags.Count)];
            Singleton<Database>.Instance.InitFlag(_currentFlag);
            return GetFixedValue();
        }

        /// <summary>
        /// Adds the flag's id, once, to the unlock list that the garage's customize page reads
        /// under the same key.
        /// </summary>
        public override void GetTreasury()
        {
            if (_currentFlag == null)
                return;

            List<string> ids = SerializeToString.XmlDeserializeFromString<List<string>>(SecurePlayerPrefs.GetString(SaveID, string.Empty)) ?? new List<string>();
            if (!ids.Contains(_currentFlag.ID))
            {
                ids.Add(_currentFlag.ID);
                SecurePlayerPrefs.SetString(SaveID, SerializeToString.XmlSerializeToString(ids));
            }
        }

        public override bool Duplicate(TreasureItem item)
        {
            var other = item as FlagsTreasure;
            return other != null && other._currentFlag == _currentFlag;
        }

        public override void DebugContent()
        {
            Debug.Log("Flag: " + (_currentFlag != null ? _currentFlag.ID : string.Empty));
        }
    }
}
