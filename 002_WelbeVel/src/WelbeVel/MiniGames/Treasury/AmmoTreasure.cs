/*
 * Ammo reward in a treasure chest. AssignValue turns a gold value into a random ammo type and a
 * count, and swaps in that type's icon from the database. Duplicate folds another reward of the
 * same type into this one, and GetTreasury hands the type and the clamped Amount to the account.
 */
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    public class AmmoTreasure : TreasureItem
    {
        [SerializeField] protected Sprite _icon;

        [Header("Ammo")]
        public ProjectileType Type;

        /// <summary>
        /// Raw count that AssignValue sets and Duplicate grows; it is read through Amount, which
        /// floors negative values at zero.
        /// </summary>
        protected int _amount;

        [SerializeField] protected GameObject _cardPrefab;

        [Header("Card info")]
        [SerializeField] protected Vector4 _cardHDRIColor = new Vector4(4.02f, 1.00f, 1.00f, 3.48f);

        public override Sprite Icon
        {
            get { return _icon; }
        }

        public override string Name
        {
            get
            {
                // None gives an empty name, and any type not listed here falls back to the enum's
                // own name.
                switch (Type)
                {
                    case ProjectileType.None:
                        return string.Empty;
                    case ProjectileType.Cannonball:
                        return I2.Loc.ScriptLocalization.Get("Hub/Cannonball");
                    case ProjectileType.Fireball:
                        return I2.Loc.ScriptLocalization.Get("Hub/Flaming Shot");
                    case ProjectileType.Chain:
                        return I2.Loc.ScriptLocalization.Get("Hub/Chain shot");
                    case ProjectileType.Scatter:
                        return I2.Loc.ScriptLocalization.Get("Hub/Scatter");
                    default:
                        return Type.ToString();
                }
            }
        }

        public static new string ItemName
        {
            get { return I2.Loc.ScriptLocalization.Get("TreasureChest/Ammo"); }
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
            Account.Instance.AddAddAmmo(Type, Amount);
        }

        public override int AssignValue(int gold)
        {
            // Random.Range with int bounds excludes the upper bound, so this is 0 or 1, giving
            // Chain or Fireball with even odds.
            int randomNumber = Random.Range(0, 2);
            Type = randomNumber == 0 ? ProjectileType.Chain : ProjectileType.Fireball;
            // One unit per 50 gold, rounded up: 120 gold gives 2.4 and then 3 shots, and 0 gold
            // gives 0.
            _amount = Mathf.CeilToInt(gold / 50f);
            _icon = Database.Instance.GetProjectile(Type).AmmoIcon;
            return gold;
        }

        public override void DebugContent()
        {
            Debug.Log("Ammo: " + Type + " times " + _amount);
        }

        public override bool Duplicate(TreasureItem item)
        {
            // The caller must pass an AmmoTreasure, because the cast throws for any other item
            // type. Returns true only when the types match and the other item's clamped Amount was
            // added here.
            var ammoItem = (AmmoTreasure) item;
            if (Type == ammoItem.Type)
            {
                _amount += ammoItem.Amount;
                return true;
            }

            return false;
        }
    }
}
