using UnityEngine;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A feature a building level unlocks. Each ShopUpgrade lists the tabs of its level, and a
    /// page asks MenuBaseData.GetMenuTab&lt;T&gt;() whether its tab is there at the current level.
    /// </summary>
    public abstract class MenuTab : ScriptableObject
    {
        /// <summary>
        /// The building this tab belongs to; its SaveId prefixes the tab's own save keys.
        /// </summary>
        [HideInInspector]
        public MenuBaseData MenuBaseData;
    }
}
