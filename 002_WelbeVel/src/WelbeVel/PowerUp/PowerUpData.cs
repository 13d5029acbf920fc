/*
 * Holds the list of power-up assets, creatable from the Unity asset menu.
 */
using UnityEngine;

namespace WelbeVel.PowerUp
{
    [CreateAssetMenu(fileName = "PowerUpData", menuName = "Warships/PowerUpData", order = 1)]
    [System.Serializable]
    public class PowerUpData : ScriptableObject
    {
        public PowerUpItem[] PowerUpItem;

        public PowerUpItem GetPowerUp(string id)
        {
            // Returns the first item whose SaveId matches, or null.
            return System.Array.Find(PowerUpItem, a => a.SaveId == id);
        }
    }
}
