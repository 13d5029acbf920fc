/*
 * Extends BuySelectListItem with an equipment icon and a level-required handler that opens the
 * upgrade page through HubEvents.
 */
using WelbeVel.Utility;

namespace WelbeVel.Hub
{
    public class EquipListItem : BuySelectListItem
    {
        [UnityEngine.Header("Equip info")]
        public UnityEngine.UI.Image EquipIconImage;
        string seed;
        public void OnLevelRequired()
        {
            HubEvents.OpenUpgradePage();
        }
    }
}
