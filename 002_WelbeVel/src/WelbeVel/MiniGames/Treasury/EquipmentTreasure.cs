/*
 * Equipment reward. The piece is either generated from a seed string sized to the chest by
 * SetDataBasedOnChest, or supplied ready-made by SetEquipmentData. GetTreasury adds that seed to
 * the account's owned equipment. Name, AmountText, Icon, GetColor and DebugContent all read item,
 * so one of the two setters must run before any of them.
 */
using UnityEngine;
using WelbeVel.Equipment;

namespace WelbeVel.MiniGames.Treasury
{
    public class EquipmentTreasure : TreasureItem
    {
        [SerializeField] protected string _name;
        [SerializeField] protected GameObject _cardPrefab;

        [Header("Card info")]
        [SerializeField] protected Vector4 _cardHDRIColor = new Vector4(-1.62f, 2.08f, 6.69f, 3.48f);

        /// <summary>
        /// Serialized form of item, produced by EquipmentData.Save or Generate. This string, not
        /// the object, is what goes onto the account.
        /// </summary>
        private string seed;
        private EquipmentData item;

        public override string Name
        {
            get { return WelbeVel.Tools.StringTools.ToSentenceCase(I2.Loc.ScriptLocalization.Get("Equipment/" + item.Type)); }
        }

        public static new string ItemName
        {
            get { return I2.Loc.ScriptLocalization.Get("TreasureChest/Ship"); }
        }

        public override string AmountText
        {
            get
            {
                return WelbeVel.Tools.StringTools.ToSentenceCase(I2.Loc.ScriptLocalization.Get("General/Tier")) + " " + item.Tier;
            }
        }

        public override Sprite Icon
        {
            get { return item.Icon; }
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
            Account.Instance.OwnedEquipment.Property.Add(seed);
        }

        public void SetEquipmentData(EquipmentData _item, GameObject cardPrefab)
        {
            item = _item;
            // Keeps seed in step with the given item, so GetTreasury grants this exact piece.
            seed = item.Save();
            _cardPrefab = cardPrefab;
        }

        public override int AssignValue(int gold)
        {
            // Ignores gold and always reports 1.
            return 1;
        }

        public override void SetDataBasedOnChest(TreasureChest chest)
        {
            // The default tier bounds of 0 and 2 apply to any chest size other than 3 or 4 items.
            // A chest of 3 items raises them to 1 and 4, and a chest of 4 items to 2 and 5.
            int tierMin = 0;
            int tierMax = 2;
            switch (chest.TotalTreasureItems)
            {
                case 3:
                    tierMin = 1;
                    tierMax = 4;
                    break;
                case 4:
                    tierMin = 2;
                    tierMax = 5;
                    break;
            }

            seed = EquipmentData.Generate(tierMin, tierMax, EquipmentType.NotAnEquip);
            // Rebuilds item from the fresh seed, so the displayed gear and the granted gear come
            // from the same string.
            item = new EquipmentData(seed, true);
        }

        public Color GetColor()
        {
            Color color;
            switch (item.Rarity)
            {
                case EquipmentRarity.Rare:
                    color = EquipmentManager.RareColor;
                    break;
                case EquipmentRarity.Epic:
                    color = EquipmentManager.EpicColor;
                    break;
                case EquipmentRarity.Legendary:
                    color = EquipmentManager.LegendaryColor;
                    break;
                // Any rarity other than Rare, Epic or Legendary gets the common color.
                default:
                    color = EquipmentManager.CommonColor;
                    break;
            }

            return color;
        }

        public override void DebugContent()
        {
            Debug.Log("Equipment Item: " + item.Type + ", Tier: " + item.Tier + ", Rarity: " + item.Rarity);
        }

        public override bool Duplicate(TreasureItem item)
        {
            // Always false, so equipment never merges with another item.
            return false;
        }
    }
}
