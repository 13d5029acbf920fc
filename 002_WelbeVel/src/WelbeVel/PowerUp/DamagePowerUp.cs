/*
 * A PowerUpItem asset type with an empty ActiveBoost.
 */
using UnityEngine;

namespace WelbeVel.PowerUp
{
    public class DamagePowerUp : PowerUpItem
    {
        public override void ActiveBoost()
        {

        }
    }
}
