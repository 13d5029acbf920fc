using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    /// <summary>
    /// Gold coins, paid into the player's gold (HardCurrencyProperty). It takes all the gold it is offered.
    /// </summary>
    public class GoldTreasure : TreasureItem
    {
        [SerializeField] protected int _amount;

        public override int Amount
        {
            get { return _amount > 0 ? _amount : 0; }
        }

        public new GoldTreasure Clone()
        {
            return (GoldTreasure)base.Clone();
        }

        public override int AssignValue(int gold)
        {
            _amount = Mathf.Max(gold, 0);
            return _amount;
        }

        public override void GetTreasury()
        {
            Singleton<Account>.Instance.HardCurrencyProperty.AddCurrency(Amount);
        }

        /// <summary>
        /// Two stacks merge into this one; true tells the caller to drop the other.
        /// </summary>
        public override bool Duplicate(TreasureItem item)
        {
            var other = item as GoldTreasure;
            if (other == null)
                return false;
            _amount += other.Amount;
            return true;
        }

        public override void DebugContent()
        {
            Debug.Log("Gold: " + Amount);
        }
    }
}
