/*
 * Treasure reward that grants a quantity of one inventory resource. AssignValue turns a gold
 * budget into a produce reward from RewardManager and clamps its amount to the range 1 to 250. It
 * returns the reward's worth as amount times the item's base price. GetTreasury then adds that
 * stack to the hub inventory, and Duplicate merges another goods reward of the same resource into
 * this one.
 */
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    public class GoodsTreasure : TreasureItem
    {
        [Header("Goods")]
        public ItemType ItemType;
        [SerializeField] protected int _amount;
        [SerializeField] protected GameObject _cardPrefab;
        [SerializeField][Header("Card info")] protected Vector4 _cardHDRIColor = new Vector4(1.81f, 2.88f, 1f, 3.48f);
        public override string Name
        {
            // The localization key is built from the enum name, so each ItemType needs a matching
            // Resources/ entry.
            get { return I2.Loc.ScriptLocalization.Get("Resources/" + ItemType.ToString()); }
        }

        public static string ItemName
        {
            get { return I2.Loc.ScriptLocalization.Get("TreasureChest/Goods"); }
        }

        public override Sprite Icon
        {
            get
            {
                Database.Item item = Singleton<Database>.Instance.GetItem(ItemType);
                return item != null ? item.Icon : null;
            }
        }

        public override int Amount
        {
            // A stored amount of zero or below reads as 0, so GetTreasury never adds a negative
            // stack.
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
            Singleton<Account>.Instance.AddInventoryItem(InventoryType.HubInventory, new InventoryItem(ItemType, Amount));
        }

        public override int AssignValue(int gold)
        {
            int maxAmount = 250;
            InventoryItem reward = RewardManager.GetProduce(gold);
            // A reward of 400 becomes 250 and one of 0 becomes 1; the resource type also comes
            // from the reward and replaces any type set in the inspector.
            _amount = (int)Mathf.Clamp(reward.Amount, 1, maxAmount);
            ItemType = (ItemType)reward.Type;
            // The cost reported back uses the clamped amount, so 250 units at a base price of 4
            // return 1000 to subtract from the budget.
            return _amount * System.Array.Find(Singleton<Database>.Instance.GlobalStats.ItemStats, x => x.ItemType == ItemType).BasePrice;
        }

        public override void DebugContent()
        {
            Debug.Log("Goods: " + ItemType + " times " + _amount);
        }

        public override bool Duplicate(TreasureItem item)
        {
            GoodsTreasure goods = (GoodsTreasure)item;
            if (ItemType == goods.ItemType)
            {
                // Adds the other reward's amount so the caller can drop the other item; rewards
                // for different resources stay separate.
                _amount += goods.Amount;
                return true;
            }
            return false;
        }
    }
}
