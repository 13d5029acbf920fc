/*
 * Picks a random unbought special offer each time SetSpecialOffer runs and then binds it as the
 * parent does. With two or more candidates it avoids the index used last time.
 */
using System;
using System.Collections.Generic;
using WelbeVel.IAP.UI;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.IAP.SpecialOffers.UI
{
    [IAPProductMenu(typeof(SpecialOfferBase), true)]
    public class IAPButtonRandomSpecialOffer : IAPButtonCurrentSpecialOffer
    {
        /// <summary>
        /// Starts at 0, so the first pick among two or more candidates never takes index 0.
        /// </summary>
        private int lastOffer;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void SetSpecialOffer()
        {
            List<SpecialOfferBase> offerList = new List<SpecialOfferBase>();
            foreach(SpecialOfferBase so in IAPManager.Instance.GetSpecialOffers())
            {
                if(so != null)
                {
                    Products.IAPProduct prod = so.GetProduct();
                    if(prod != null && !prod.IsPurchased)
                    {
                        offerList.Add(so);
                    }
                }
            }

            if(offerList.Count > 0)
            {
                int rand = 0;
                rand = UnityEngine.Random.Range(0, offerList.Count);
                if (offerList.Count > 1)
                {
                    // Re-rolls until the index differs from the last; with two candidates the
                    // picks alternate 0, 1, 0.
                    while (rand == lastOffer)
                    {
                        rand = UnityEngine.Random.Range(0, offerList.Count);
                    }
                    lastOffer = rand;
                }
                // When no candidate exists, specialOfferBase keeps the offer from the previous
                // enable.
                specialOfferBase = offerList[rand];
            }

            if (specialOfferBase != null)
            {
                specialOfferBase.OnNewOffer += SetButtonInformation;
                SetButtonInformation(specialOfferBase, specialOfferBase.IsSpecialOffer);
            }
            else
            {
                SpecialOfferGameObject.SetActive(false);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (specialOfferBase != null)
            {
                // Removes the handler from the offer picked at this enable, before the next enable
                // may pick a different one.
                this.specialOfferBase.OnNewOffer -= SetButtonInformation;
            }
        }
    }
}
