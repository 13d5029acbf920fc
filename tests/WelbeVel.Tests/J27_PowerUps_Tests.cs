using WelbeVel.PowerUp;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J27 power-ups, through PowerUpManager (the slot UI needs drag-and-drop scene objects).
    /// </summary>
    public class J27_PowerUps_Tests : ShipsGameTest
    {
        private static void World()
        {
            var db = ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            db.PowerUpData = UnityEngine.ScriptableObject.CreateInstance<PowerUpData>();
            db.PowerUpData.PowerUpItem = new WelbeVel.PowerUp.PowerUpItem[0];
        }

        [Fact]
        public void Slots_AreFilledUpToThreeAndAPowerUpAlreadySlottedCanStillBeAdded()
        {
            World();

            PowerUpManager.AddToSlot("damage", 2);
            Assert.Equal(new string[] { null, null, "damage" }, PowerUpManager.GetSlots());
            Assert.True(PowerUpManager.CanAddPowerUp("reload"));

            PowerUpManager.AddToSlot("reload", 0);
            PowerUpManager.AddToSlot("mortar", 1);
            Assert.False(PowerUpManager.CanAddPowerUp("barrel"));
            Assert.True(PowerUpManager.CanAddPowerUp("mortar"));
        }

        [Fact]
        public void SetPowerUpItem_ReplacesTheEntryOfTheSameIdAndSavesIt()
        {
            World();

            PowerUpManager.SetPowerUpItem(new PowerUpItemInfo { Id = "damage", Amount = 1 });
            PowerUpManager.SetPowerUpItem(new PowerUpItemInfo { Id = "damage", Amount = 4 });

            Assert.Equal(4, PowerUpManager.GetPowerUpItem(0).Amount);
            Assert.Null(PowerUpManager.GetPowerUpItem(1).Id);
            Assert.Contains("\"Amount\":4", SecurePlayerPrefs.GetString("PowerUpSaveData", string.Empty));
        }
    }
}
