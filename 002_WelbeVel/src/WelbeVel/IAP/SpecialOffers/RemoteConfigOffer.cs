/*
 * Runs a special offer driven by remote config. Initialize restores the saved offer from
 * SecurePlayerPrefs, then registers a remote-config validation callback for each entry in
 * RemoteConfigOffers. The first entry whose key validates while no offer is held becomes the
 * active offer, ending at 23:59:59 of the current UTC day. Initialize and Update drop the offer
 * once that time passes and log an analytics event.
 */
using System;
using System.Collections.Generic;
using WelbeVel.Serialize;
using UnityEngine;
using WelbeVel.RemoteConfig;
using WelbeVel.Analytics;
using WelbeVel.IAP.Products;


namespace WelbeVel.IAP.SpecialOffers
{
    public class RemoteConfigOffer : SpecialOfferBase
    {
        protected RemoteConfigOfferData remoteConfigData;

		public List<RemoteConfigOfferData> RemoteConfigOffers = new List<RemoteConfigOfferData>();

        public RemoteConfigOffer()
        {

        }

        /// <summary>
        /// The offer counts as active exactly while remoteConfigData is set; the setter ignores
        /// writes.
        /// </summary>
        public override bool IsSpecialOffer
        {
            get
            {
                return remoteConfigData != null;
            }
            protected set { }
        }

        public override void Initialize()
        {
            Load();

            int count = RemoteConfigOffers.Count;
            for (int i = 0; i < count; i++)
            {
				// Copies the loop index so each callback captures its own entry; the for variable
				// is shared, so every callback would otherwise read index count.
				int tempI = i;
				RemoteConfigObject remoteConfigObject = new RemoteConfigObject();
                remoteConfigObject.Key = RemoteConfigOffers[i].RemoteConfigKey;
                remoteConfigObject.OnValidate((value) => { RemoteConfigOfferActive(RemoteConfigOffers[tempI]); }, null);
            }

            if (null != remoteConfigData)
            {
                DateTime time = DateTime.UtcNow;
                // Uses <= so an offer whose end tick equals now is already expired; a restored
                // offer that is still live is announced through CallNewOfferEvent.
                if (remoteConfigData.CountDownTime - time.Ticks <= 0)
                {
                    AnalyticsManager.CreateEvent("Purchases", "Special Offer " + remoteConfigData.ProductID + " has expired");

                    remoteConfigData = null;
                }
                else
                    CallNewOfferEvent(this, true);
            }
        }

        public override void Update()
        {
            base.Update();
            if (null != remoteConfigData)
            {
                if (remoteConfigData.CountDownTime - DateTime.UtcNow.Ticks <= 0)
                {
                    AnalyticsManager.CreateEvent("Purchases", "Special Offer " + remoteConfigData.ProductID + " has expired");

                    remoteConfigData = null;
                }
            }
        }

        private void RemoteConfigOfferActive(RemoteConfigOfferData offer)
        {
            Debug.Log("Remote config offer is active: " + offer.ProductID);
            // Later validated entries are ignored while an offer is held, so the first to validate
            // wins.
            if (remoteConfigData == null)
            {
                remoteConfigData = offer;
                // Example: activated at 10:00 UTC, the countdown ends at 23:59:59 the same day,
                // about 14 hours later.
                remoteConfigData.CountDownTime = new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, 23, 59, 59).Ticks;
                remoteConfigData.IAPProduct = Singleton<IAPManager>.Instance.GetProduct(remoteConfigData.ProductID);
                CallNewOfferEvent(this, true);
            }
        }

        public override DateTime GetEndTime()
        {
            // Without an offer this returns the default DateTime, tick 0.
            if (remoteConfigData != null)
                return new DateTime(remoteConfigData.CountDownTime);
            else
                return new DateTime();
        }

        public virtual TimeSpan GetCountDownTime()
        {
            if (remoteConfigData != null)
            {
                DateTime time = new DateTime(remoteConfigData.CountDownTime);
                TimeSpan timeSpan = time.Subtract(DateTime.UtcNow);
                // Clamps to zero so callers get no negative countdown when the end passes before
                // Update clears the offer.
                if (timeSpan.Ticks < 0)
                    return new TimeSpan(0);
                return timeSpan;
            }
            else
            {
                return new TimeSpan(0);
            }           
        }

        public override IAPProduct GetProduct()
        {
            if (remoteConfigData != null)
                return remoteConfigData.IAPProduct;

            return null;
        }

        public void Save()
        {
            // The key is prefixed with ID so each offer instance keeps its own saved slot.
            SecurePlayerPrefs.SetString(ID + "RemoteConfigSpecialOffer", remoteConfigData.XmlSerializeToString());
            Debug.Log("Save called");
        }

        public void Load()
        {
            remoteConfigData = SecurePlayerPrefs.GetString(ID + "RemoteConfigSpecialOffer", string.Empty).XmlDeserializeFromString<RemoteConfigOfferData>();
            Debug.Log("Load called");
        }
    }
}
