/*
 * Reward set up in the Inspector, whose name, count, icon, card prefab and card color come
 * straight from its fields. It overrides only these display members, not claiming, valuing or
 * merging.
 */
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    public class DummyTreasure : TreasureItem
    {
        public string itemName;
        public int amount;
        public Sprite icon;
        
        [SerializeField] protected GameObject _cardPrefab;
        
        [Header("Card info")]
        [SerializeField] protected Vector4 _cardHDRIColor = new Vector4(-1.62f, 2.08f, 6.69f, 3.48f);

        public override string Name
        {
            get { return itemName; }
        }
        
        public static new string ItemName
        {
            // Empty, unlike the other reward kinds here, whose ItemName is a localized label.
            get { return string.Empty; }
        }

        public override int Amount
        {
            // Negative inspector values display as 0.
            get { return amount > 0 ? amount : 0; }
        }

        public override Sprite Icon
        {
            get { return icon; }
        }

        public override Vector4 CardHDRIColor
        {
            get { return _cardHDRIColor; }
        }

        public override GameObject CardPrefab
        {
            get { return _cardPrefab; }
        }
    }
}
