/*
 * A flag list entry whose level-required action raises HubEvents.OpenUpgradePage for listeners to
 * handle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hub{

    public class FlagListItem : BuySelectListItem
    {
        [Header("Flag info")]
        public Image FlagIconImage;

        public void OnLevelRequired()
        {
            HubEvents.OpenUpgradePage();
        }
    }
}
