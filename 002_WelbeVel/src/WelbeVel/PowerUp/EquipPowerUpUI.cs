/*
 * On Awake, fills the power-up scroll with every item defined in PowerUpManager.PowerUpData.
 */
using System.Linq;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.PowerUp
{
    public class EquipPowerUpUI : MonoBehaviour
    {
        public PowerUpScroll PowerUpScroll;

        protected virtual void Awake()
        {
            PowerUpScroll.UpdateElements(PowerUpManager.PowerUpData.PowerUpItem.ToList());
        }
    }
}
