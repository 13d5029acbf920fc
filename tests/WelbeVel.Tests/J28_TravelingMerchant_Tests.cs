using System;
using MissionMap.TravelingMerchant;
using WelbeVel.TimeTools;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J28 traveling merchant, through its schedule (TravelingMerchantSaveData), which the map's
    /// MissionMapTravelingMerchant saves and updates; the map ship and shop need scene assets.
    /// </summary>
    public class J28_TravelingMerchant_Tests : GameTest
    {
        [Fact]
        public void TheMerchantOpensAFiveHourWindowOnceDueThenComesBackTwoToThreeDaysLater()
        {
            var now = ProtectedTime.GetUTCTime();
            var merchant = new TravelingMerchantSaveData(-1);
            Assert.False(merchant.Active());

            Assert.True(merchant.UpdateTime());
            Assert.True(merchant.Active());
            Assert.InRange(merchant.EndTime, now.AddHours(5).Ticks, now.AddHours(5).AddMinutes(1).Ticks);
            Assert.False(merchant.UpdateTime());

            merchant.EndTime = now.AddMinutes(-1).Ticks; // the window has run out
            Assert.True(merchant.UpdateTime());
            Assert.False(merchant.Active());
            Assert.False(merchant.HasEndTime);
            Assert.InRange(merchant.NextSpawnTime, now.AddDays(2).Ticks, now.AddDays(3).AddMinutes(1).Ticks);
        }

        [Fact]
        public void AMerchantNotYetDueStaysAway()
        {
            var merchant = new TravelingMerchantSaveData(30);
            Assert.False(merchant.UpdateTime());
            Assert.False(merchant.Active());
        }
    }
}
