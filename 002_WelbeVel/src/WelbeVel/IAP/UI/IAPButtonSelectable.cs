/*
 * A special-offer button whose click only opens the FullScreenPopup menu, when one is named,
 * instead of the inherited click handling.
 */
using WelbeVel.IAP.SpecialOffers.UI;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.IAP.UI
{
    public class IAPButtonSelectable : IAPButtonCurrentSpecialOffer
    {
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!string.IsNullOrEmpty(FullScreenPopup))
            {
                MenuManager.Instance.OpenMenu(FullScreenPopup);
            }
        }
    }
}
