using System;
using UnityEngine;
using WelbeVel.Hub;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using Xunit;

namespace WelbeVel.Tests
{
    /// <summary>
    /// J11 hub. The building menus need the hub scene's assets, so these run through the core the
    /// menus call: MenuBaseData's build timers and Account's commanders.
    /// </summary>
    public class J11_Hub_Tests : ShipsGameTest
    {
        /// <summary>A shop asset as the project holds it: its serialized save id is set.</summary>
        private class TavernAsset : MenuBaseData
        {
            public TavernAsset()
            {
                _SaveId = "Tavern";
            }
        }

        private static TavernAsset Tavern()
        {
            var tavern = ScriptableObject.CreateInstance<TavernAsset>();
            tavern.BuildTimeInSeconds = new[] { 3600, 0 };
            tavern.ShopUpgrades = new[]
            {
                ScriptableObject.CreateInstance<ShopUpgrade>(),
                ScriptableObject.CreateInstance<ShopUpgrade>(),
                ScriptableObject.CreateInstance<ShopUpgrade>(),
            };
            return tavern;
        }

        [Fact]
        public void UpgradeShop_WithABuildTimeWaitsForTheTimerBeforeTheLevelRises()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var tavern = Tavern();

            tavern.UpgradeShop();

            Assert.Equal(0, tavern.GetLevel());
            Assert.True(tavern.UpgradeActive());
            Assert.InRange(tavern.GetCurrentBuildTime(), TimeSpan.FromSeconds(3590).Ticks, TimeSpan.FromSeconds(3600).Ticks);
        }

        [Fact]
        public void ASavedBuildWhoseTimeHasPassedCompletesOnLoad_AnUntimedOneAtOnce_CappedAtTheTopLevel()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var started = new MenuSaveData { Level = 0, NextUpgradeLevel = 1, UpgradeTime = ProtectedTime.GetUTCTime().AddHours(-2).Ticks };
            SecurePlayerPrefs.SetString("Tavern", started.XmlSerializeToString());

            var tavern = Tavern();
            Assert.Equal(1, tavern.GetLevel());
            Assert.False(tavern.UpgradeActive());

            tavern.UpgradeShop(); // level 2 has no build time
            Assert.Equal(2, tavern.GetLevel());
            tavern.UpgradeShop(); // already the top level
            Assert.Equal(2, tavern.GetLevel());
            Assert.Equal(2, SecurePlayerPrefs.GetString("Tavern", string.Empty).XmlDeserializeFromString<MenuSaveData>().Level);
        }

        [Fact]
        public void UnlockedCommandersSurviveSaveAndLoad()
        {
            ShipsWorld.Database(ShipsWorld.GlobalStats(), ShipsWorld.Ship("El_Gigante"));
            var account = Account.Instance;

            account.UnlockCommandor(2);
            account.Save();
            account.Load();

            Assert.True(account.CommandorUnlocked(2));
            Assert.False(account.CommandorUnlocked(1));
        }
    }
}
