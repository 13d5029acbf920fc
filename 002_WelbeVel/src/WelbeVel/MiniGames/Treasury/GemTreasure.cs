using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// Gems, paid into the player's gems (IapCurrencyProperty). The gold offered buys whole gems at GoldPerGem each, at least one.
    /// </summary>
    public class GemTreasure : TreasureItem
    {
        [SerializeField] protected int _amount;
        [Tooltip("Gold value of one gem")]
        public int GoldPerGem = 500;

        public override int Amount
        {
            get { return _amount > 0 ? _amount : 0; }
        }

        public new GemTreasure Clone()
        {
            return (GemTreasure)base.Clone();
        }

        /// <summary>
        /// Returns the gold the gems are worth, which can be more than offered (one gem at least).
        /// </summary>
        public override int AssignValue(int gold)
        {
            int goldPerGem = Mathf.Max(GoldPerGem, 1);
            _amount = Mathf.Max(gold / goldPerGem, 1);
            return _amount * goldPerGem;
        }

        public override void GetTreasury()
        {
            Singleton<Account>.Instance.IapCurrencyProperty.AddCurrency(Amount);
        }

        /// <summary>
        /// Two stacks merge into this one; true tells the caller to drop the other.
        /// </summary>
        public override bool Duplicate(TreasureItem item)
        {
            var other = item as GemTreasure;
            if (other == null)
                return false;
            _amount += other.Amount;
            return true;
        }

        public override void DebugContent()
        {
            Debug.Log("Gem: " + Amount);
        }
    }
}
