using WelbeVel.Equipment;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J10 equipment and ship stats, through EquipmentData and Account's stats pipeline (the
    /// equipment screens need scene assets that don't exist here).
    /// </summary>
    public class J10_Equipment_Tests : ShipsGameTest
    {
        [Fact]
        public void Upgrade_CarriesSurplusCardsIntoTheNextLevelsAndTheSeedKeepsTheResult()
        {
            // Tier 1, rarity 1, level 0: the levels cost 3, 7, 11 cards.
            var cannon = new EquipmentData("c1%1%1%0%1%0%True");
            cannon.Upgrade(12);

            Assert.Equal(2, cannon.Level);
            Assert.Equal(2, cannon.Experience);
            Assert.Equal(cannon.GetStats(2), cannon.Damage);
            Assert.Equal(0, cannon.GetDeltaStats(2));

            var reloaded = new EquipmentData(cannon.Save());
            Assert.Equal(2, reloaded.Level);
            Assert.Equal(2, reloaded.Experience);
            Assert.Equal(cannon.Damage, reloaded.Damage);
        }

        [Fact]
        public void CalcUpgrade_AddsEquippedItemsToTheShipsBaseAndCapsSpeed()
        {
            var ship = ShipsWorld.Ship("El_Gigante");
            ship.ShipMaxUpgrade[2].Min = 40; // speed 15 + 40 is past the cap
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ship);
            var account = Account.Instance;

            var cannon = new EquipmentData("c1%1%1%2%1%0%True");
            var hull = new EquipmentData("h1%4%1%0%1%0%True");
#pragma warning disable CS0618 // the stats pipeline still reads the old Equipment list
            account.CurrentShipSaveData.Equipment = new[] { cannon.Save(), string.Empty, hull.Save() };
#pragma warning restore CS0618
            account.UpdateStats();

            Assert.Equal(40 + cannon.Damage, account.CalcUpgrade(UpgradeSlotType.Damage));
            Assert.Equal(200 + hull.Health, account.CalcUpgrade(UpgradeSlotType.Hull));
            Assert.Equal(45f, account.CalcUpgrade(UpgradeSlotType.Speed));
            Assert.Equal(cannon.GetValue() + hull.GetValue(), account.GetItemLevel());
        }

        [Theory]
        [InlineData(-1, 1f)]
        [InlineData(1, 2f)]
        [InlineData(9, 4f)]
        public void GetGlobalUpgradeValues_ClampsTheLevelToTheTable(int level, float expected)
        {
            Assert.Equal(expected, ShipsWorld.GlobalStats().GetGlobalUpgradeValues(level));
        }
    }
}
