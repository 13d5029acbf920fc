/*
 * Treasure reward that grants one randomly picked power-up. AssignValue ignores the gold budget,
 * picks a power-up type and its database entry, and reports a fixed cost of 250. GetTreasury
 * assigns a power-up first if none was chosen, then hands the type to PowerUpsManager.
 */
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    public class PowerUpsTreasure : TreasureItem
    {
        protected PowerUpType PowerUpType;
        protected Database.PowerUp _currentPowerUp;
        [SerializeField] protected GameObject _cardPrefab;
        [SerializeField] [Header("Card info")] protected Vector4 _cardHDRIColor = new Vector4(4.39f, 2.97f, 7.08f, 3.48f); //Purple

        public override string Name
        {
            get { return I2.Loc.ScriptLocalization.Get("TreasureChest/PowerUps"); }
        }

        public static string ItemName
        {
            get { return I2.Loc.ScriptLocalization.Get("TreasureChest/PowerUps"); }
        }
        
        public override Sprite Icon
        {
            // Only valid after AssignValue has filled _currentPowerUp.
            get { return _currentPowerUp.Icon; }
        }

        public override int Amount
        {
            get { return 1; }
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
            if (_currentPowerUp == null)
            {
                AssignValue(0);
            }
            Singleton<PowerUpsManager>.Instance.AddPowerUp(PowerUpType);
        }

        public override int AssignValue(int gold)
        {
            // Unity's integer Range excludes the upper bound, so one of the six values 0 to 5 is
            // cast to PowerUpType.
            int randomIndex = Random.Range(0, 6);
            PowerUpType = (PowerUpType)randomIndex;
            _currentPowerUp = Singleton<Database>.Instance.GetPowerUp(PowerUpType);
            return GetFixedValue();
        }

        public override void DebugContent()
        {
            Debug.Log("PowerUp: " + PowerUpType);
        }

        public override bool Duplicate(TreasureItem item)
        {
            // Reports a match without changing either item; the caller then removes the later one,
            // so two identical power-ups collapse to one grant.
            return PowerUpType == ((PowerUpsTreasure)item).PowerUpType;
        }

        public override int GetFixedValue()
        {
            return 250;
        }
    }
}
