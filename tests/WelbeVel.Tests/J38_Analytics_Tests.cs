/*
 * Tests a player-stats updater found by reflection. The first test sends ammo events and checks
 * that counts rise per ammo type and in total, and stop when the object is disabled. The second
 * runs frames and checks that quit and pause add play time in whole seconds. Both tests read each
 * stat first and compare against that starting value.
 */
using System;
using UnityEngine;
using WelbeVel.SocialPlatforms;
using Xunit;

namespace WelbeVel.Tests
{
    public class J38_Analytics_Tests : GameTest
    {
        private static GameObject StatsUpdater()
        {
            // PlayerStatsUpdater is internal to the game's assembly: added by its type.
            Type updater = typeof(Account).Assembly.GetType("PlayerStatsUpdater", true);
            var go = new GameObject("Stats");
            go.AddComponent(updater);
            return go;
        }

        private static long Stat(string name)
        {
            return PlayerStatsManager.Instance.GetStat(name);
        }

        [Fact]
        public void AmmoEvents_CountPerAmmoAndInTotal_WhileTheUpdaterIsEnabled()
        {
            var go = StatsUpdater();
            long chain = Stat("cannon_chain"), normal = Stat("cannon_normal"), used = Stat("cannon_used");

            EventManager.AmmoUsed(ProjectileType.Chain, 1);
            // None is expected to count as normal ammo: with the Cannonball below, that gives
            // normal + 2, while the total gains 3.
            EventManager.AmmoUsed(ProjectileType.None, 1);
            EventManager.AmmoUsed(ProjectileType.Cannonball, 1);

            Assert.Equal(chain + 1, Stat("cannon_chain"));
            Assert.Equal(normal + 2, Stat("cannon_normal"));
            Assert.Equal(used + 3, Stat("cannon_used"));

            // Disabling the object stops counting: the Chain shot after this leaves the total at
            // used + 3.
            go.SetActive(false);
            EventManager.AmmoUsed(ProjectileType.Chain, 1);
            Assert.Equal(used + 3, Stat("cannon_used"));
        }

        [Fact]
        public void PlayTime_IsAddedInWholeSecondsWithoutLosingTheFractions()
        {
            StatsUpdater();
            long before = Stat("game_time_new");

            FrameLoop.Run(100); // 3.33 s
            // 3.33 s gives 3 whole seconds; the 0.33 s left over is kept, so 30 more frames reach
            // 4.33 s and the pause adds 1 more, for before + 4.
            EventManager.ApplicationQuit();
            Assert.Equal(before + 3, Stat("game_time_new"));

            FrameLoop.Run(30); // 4.33 s in all
            EventManager.ApplicationPause();
            Assert.Equal(before + 4, Stat("game_time_new"));
        }
    }
}
