using UnityEngine;
using System;

namespace WelbeVel.IAP.SpecialOffers
{
    [Serializable]
    public class SpecialOfferData
    {
        public string Id; // the IAPId of the product
        public long TimeLength; // How long the special offer lasts for
        public long StartTime; // The start time in UTC ticks
        public int PushNotificationId = -1; // Push Notification Id of the Special offer

        /// <summary>
        /// StartTime is UTC ticks, so the end time is UTC too, though its Kind stays Unspecified.
        /// </summary>
        public DateTime GetEndTime()
        {
            return new DateTime(StartTime + TimeLength);
        }

        public ValidType IsValid()
        {
            // Before StartTime the offer is NotReady; it is Ready for TimeLength ticks, then
            // Expired. new DateTime(TimeLength).Ticks equals TimeLength, which must not be
            // negative.
            if (DateTime.UtcNow.Ticks - StartTime < 0) return ValidType.NotReady;
            else if (DateTime.UtcNow.Ticks - StartTime < new DateTime(TimeLength).Ticks) return ValidType.Ready;
            else return ValidType.Expired;
        }
    }
}
