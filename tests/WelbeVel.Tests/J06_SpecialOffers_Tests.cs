/*
 * Covers how special offers choose a product and how they are timed. A SpecialOfferPlayerStats,
 * ticked by the manager's Update, picks from its low list the first offer whose product exists and
 * isn't globally active. It then announces that offer and sets its end time from the countdown
 * hours. SpecialOfferData.IsValid is checked against a start time and length, and
 * GlobalSpecialOffers against its subscribe-until time.
 */
using System;
using BattleShip.IAP;
using UnityEngine;
using WelbeVel.IAP.Products;
using WelbeVel.IAP.SpecialOffers;
using Xunit;

namespace WelbeVel.Tests
{
    public class J06_SpecialOffers_Tests : GameTest
    {
        /// <summary>
        /// Builds one entry for an offer list from a product id and its countdown length in hours.
        /// </summary>
        private static SpecialOfferPlayerStats.IAPOffer Offer(string name, int hours)
        {
            return new SpecialOfferPlayerStats.IAPOffer { Name = name, CountDownHours = hours };
        }

        [Fact]
        public void ManagerUpdate_PicksTheFirstSellableLowOffer_SkippingUnknownAndGloballyActiveOnes()
        {
            // GlobalSpecialOffers caches its groups statically: a fresh group name per run.
            string active = "active_" + Guid.NewGuid().ToString("N");
            var activePack = CatalogueIAPManager.Product<HardCurrencyProduct>(active);
            var pack = CatalogueIAPManager.Product<HardCurrencyProduct>("offer_pack");
            var offer = ScriptableObject.CreateInstance<SpecialOfferPlayerStats>();
            offer.ID = "stats_offer";
            offer.ProductOrder = ProductOrder.InOrder;
            // With InOrder, the first entry is skipped because its product is not in the catalogue
            // and the second because it is globally active, so offer_pack is picked with 5 hours.
            offer.IAPOffersLow = new[] { Offer("no_such_pack", 2), Offer(active, 2), Offer("offer_pack", 5) };
            offer.IAPOffersMid = new SpecialOfferPlayerStats.IAPOffer[0];
            offer.IAPOffersHigh = new SpecialOfferPlayerStats.IAPOffer[0];
            // Subscribing the first product for an hour makes it globally active during this test.
            GlobalSpecialOffers.Subscribe(active, DateTime.UtcNow.AddHours(1));
            SpecialOfferBase told = null;
            bool toldIsOffer = false;
            offer.OnNewOffer += (o, isOffer) => { told = o; toldIsOffer = isOffer; };
            CatalogueIAPManager.Create(new IAPProduct[] { activePack, pack }, new SpecialOfferBase[] { offer });

            FrameLoop.Step(); // IAPManager.Update ticks the offer

            Assert.Same(pack, offer.GetProduct());
            Assert.Same(offer, told);
            Assert.True(toldIsOffer);
            // The end time is 5 hours after the pick; the 4.9 lower bound allows for time passing
            // before the check.
            Assert.InRange((offer.GetEndTime() - DateTime.UtcNow).TotalHours, 4.9, 5.0);
        }

        [Theory]
        [InlineData(1, 5, ValidType.NotReady)]
        [InlineData(-1, 5, ValidType.Ready)]
        [InlineData(-6, 5, ValidType.Expired)]
        public void OfferData_IsValidFollowsItsWindow(int startInHours, int lengthHours, ValidType expected)
        {
            // Trace: a start 1 h ahead is NotReady; starting 1 h ago with 5 h is Ready; starting 6
            // h ago with 5 h ended an hour ago, so Expired.
            var data = new SpecialOfferData
            {
                StartTime = DateTime.UtcNow.AddHours(startInHours).Ticks,
                TimeLength = TimeSpan.FromHours(lengthHours).Ticks
            };

            Assert.Equal(expected, data.IsValid());
        }

        [Fact]
        public void GlobalOffers_AreActiveUntilTheirTimeOrUnsubscribed()
        {
            string running = "running_" + Guid.NewGuid().ToString("N");
            string over = "over_" + Guid.NewGuid().ToString("N");

            GlobalSpecialOffers.Subscribe(running, DateTime.UtcNow.AddMinutes(30));
            // Subscribing with an end time already past counts as not active.
            GlobalSpecialOffers.Subscribe(over, DateTime.UtcNow.AddMinutes(-1));

            Assert.True(GlobalSpecialOffers.IsActive(running));
            Assert.False(GlobalSpecialOffers.IsActive(over));

            GlobalSpecialOffers.Unsubscribe(running);
            Assert.False(GlobalSpecialOffers.IsActive(running));
        }
    }
}
