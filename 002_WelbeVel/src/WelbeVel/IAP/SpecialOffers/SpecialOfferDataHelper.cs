/*
 * Adds a list extension that returns the first non-null offer whose validity check reports it
 * ready.
 */
using System.Collections.Generic;

namespace WelbeVel.IAP.SpecialOffers
{
    public static class SpecialOfferDataHelper
    {
        public static SpecialOfferData GetValidOfferData(this List<SpecialOfferData> specialOfferData)
        {
            // The earliest qualifying entry wins; returns null when the list is empty or none are
            // ready.
            return specialOfferData.Find(a => { return a != null && a.IsValid() == ValidType.Ready; });
        }
    }
}
