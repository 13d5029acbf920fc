/*
 * Abstract asset base for power-ups with an id, localized name term, icon, stock limit and costs;
 * subclasses implement ActiveBoost.
 */
using UnityEngine;
using I2.Loc;
using WelbeVel.Tools;

namespace WelbeVel.PowerUp
{
    public abstract class PowerUpItem : ScriptableObject
    {
        [UniqueIdentifier]
        public string SaveId;
        [TermsPopup]
        public string Name;
        public Sprite Icon;

        public abstract void ActiveBoost();
        /// <summary>
        /// Field values are defaults for new assets only; values saved on an asset override them.
        /// </summary>
        public int MaxAmount = 3;
        public int GemsCost = 5;
        public int MoneyCost = 500;
    }
}
