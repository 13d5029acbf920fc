/*
 * Free spin reward for the spin-the-wheel feature. AssignValue rolls a count and Duplicate merges
 * counts. GetTreasury adds the count to a spin counter kept in SecurePlayerPrefs and tells any
 * live wheel to LoadSpin.
 */
using UnityEngine;
using WelbeVel.SpinTheWheel;

namespace WelbeVel.MiniGames.Treasury
{
    public class FreeSpinTreasure : TreasureItem
    {
        [SerializeField] protected Sprite _icon;

        [Header("Free spin")]
        [SerializeField]
        protected int _amount;

        [SerializeField] protected GameObject _cardPrefab;

        [Header("Card info")]
        [SerializeField] protected Vector4 _cardHDRIColor = new Vector4(3.85f, 2.24f, 1.00f, 3.48f);

        public override string Name
        {
            get { return I2.Loc.ScriptLocalization.Get("Header/FreeSpins"); }
        }

        public static new string ItemName
        {
            get { return I2.Loc.ScriptLocalization.Get("Header/FreeSpins"); }
        }

        public override Sprite Icon
        {
            get { return _icon; }
        }

        public override int Amount
        {
            get { return _amount > 0 ? _amount : 0; }
        }

        public override Vector4 CardHDRIColor
        {
            get { return _cardHDRIColor; }
        }

        public override GameObject CardPrefab
        {
            get { return _cardPrefab; }
        }

        public override void GetTreasury()
        {
            // A missing key reads as 2. At least one spin is added even when _amount is zero or
            // negative; for example, a stored 2 plus an amount of 3 writes 5.
            int spinCount = SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2);
            spinCount += Mathf.Max(_amount, 1);
            SecurePlayerPrefs.SetInt("SpinTheWheel_SpinCount", spinCount);
            // Only a wheel already in the scene is told to LoadSpin. When none is found, the saved
            // count alone carries the change.
            var instance = Object.FindObjectOfType<SpinWheelNotification>();
            if (instance != null && instance.SpinTheWheelObject != null)
            {
                instance.SpinTheWheelObject.LoadSpin();
            }

            SecurePlayerPrefs.Save();
        }

        public override int AssignValue(int gold)
        {
            // The int bounds exclude the maximum, so this gives 1 to 3 spins. The count is
            // returned, not the gold.
            _amount = Mathf.RoundToInt(Random.Range(1, 4));
            return _amount;
        }

        public override bool Duplicate(TreasureItem item)
        {
            // Accepts any TreasureItem and adds its Amount without checking its type.
            _amount += item.Amount;
            return true;
        }
    }
}
