/*
 * Tests ship damage and special powers. Health and EnemyHealth split a hit between hull, crew and
 * sails by ammo type, report hits and a single death, and respect god mode and the repair limit.
 * SpecialTypes fires a special through its button and then holds it on cooldown. Build adds each
 * component to an inactive object and then switches it on, and a FrameLoop step follows so its
 * start-up code has run before the asserts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.UI;
using Xunit;

namespace WelbeVel.Tests
{
    public class J18_Weapons_Tests : GameTest
    {
        /// <summary>
        /// Adding a component to an inactive object defers Awake until SetActive(true), so the
        /// component wakes once, on a complete object.
        /// </summary>
        private static T Build<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            go.SetActive(true);
            return c;
        }

        [Fact]
        public void EnemyShipSunkByAHitDiesOnceIsReportedKilledAndIgnoresLaterHits()
        {
            EnemyHealth health = Build<EnemyHealth>("Enemy");
            FrameLoop.Step();
            Assert.Equal(100f, health.CurrentHealth);
            Assert.Equal(50f, health.CurrentCrew);

            int deaths = 0, kills = 0, hits = 0;
            Transform killed = null;
            health.OnDeath += () => deaths++;
            health.OnHit += info => hits++;
            EventManager.GenericDelegate<Transform> onKilled = t => { kills++; killed = t; };
            EventManager.OnEnemyKilled += onKilled;
            try
            {
                // The first 60 leaves 40 hull. The second 60 sinks the ship with hull clamped to
                // 0, and the third hit is ignored. That gives one death, one kill event carrying
                // the enemy's transform, and only two OnHit calls.
                health.TakeDamage(60f, ProjectileType.Cannonball, Vector3.zero, null);
                Assert.True(health.IsAlive());
                health.TakeDamage(60f, ProjectileType.Cannonball, Vector3.zero, null);
                health.TakeDamage(60f, ProjectileType.Cannonball, Vector3.zero, null);
            }
            finally
            {
                EventManager.OnEnemyKilled -= onKilled;
            }

            Assert.False(health.IsAlive());
            Assert.Equal(0f, health.CurrentHealth);
            Assert.Equal(1, deaths);
            Assert.Equal(1, kills);
            Assert.Same(health.transform, killed);
            Assert.Equal(2, hits);
        }

        [Theory]
        [InlineData(ProjectileType.Cannonball, 60f, 90f, 50f)]
        [InlineData(ProjectileType.Fireball, 60f, 90f, 50f)]
        [InlineData(ProjectileType.Chain, 100f, 100f, 10f)]
        [InlineData(ProjectileType.Scatter, 100f, 60f, 50f)]
        [InlineData(ProjectileType.MortarBall, 60f, 100f, 50f)]
        public void EachAmmoTypeHitsItsOwnPart(ProjectileType type, float hull, float crew, float sails)
        {
            Health health = Build<Health>("Ship");
            FrameLoop.Step();

            // Starting from 100 hull, 100 crew and 50 sails, a hit of 40 lands by ammo type.
            // Cannonball and fireball take 40 hull and 10 crew, chain takes 40 sails, scatter
            // takes 40 crew, and mortar takes 40 hull only.
            health.TakeDamage(40f, type, Vector3.zero, null);

            Assert.Equal(hull, health.CurrentHealth);
            Assert.Equal(crew, health.CurrentCrew);
            Assert.Equal(sails, health.CurrentSailIntegrity);
            // damagedBy records which ammo types have hit the ship.
            Assert.True(health.damagedBy[type]);
            Assert.True(health.IsAlive());
        }

        [Fact]
        public void GodModeAndRepairRules()
        {
            Health health = Build<Health>("Ship");
            FrameLoop.Step();

            health.GodMode = true;
            // In god mode a hit of 500 changes nothing and is not recorded in damagedBy.
            health.TakeDamage(500f, ProjectileType.Cannonball, Vector3.zero, null);
            Assert.Equal(100f, health.CurrentHealth);
            Assert.False(health.damagedBy[ProjectileType.Cannonball]);

            health.GodMode = false;
            health.TakeDamage(30f, ProjectileType.MortarBall, Vector3.zero, null);
            // After the 30 mortar damage, a repair of 500 stops at the maximum of 100.
            health.RecoverHealth(500f);
            Assert.Equal(100f, health.CurrentHealth);
        }

        [Fact]
        public void SpecialPowerButtonFiresOnceThenWaitsFifteenSeconds()
        {
            var buttonGo = new GameObject("SpecialButton");
            buttonGo.SetActive(false);
            UIButton button = buttonGo.AddComponent<UIButton>();
            button.onClick = new UnityEvent();
            Image fill = buttonGo.AddComponent<Image>();
            buttonGo.SetActive(true);

            var go = new GameObject("Specials");
            go.SetActive(false);
            SpecialTypes specials = go.AddComponent<SpecialTypes>();
            specials.Specials = new[] { new SpecialTypes.Special { Type = SpecialType.Overdrive, Button = button, Cooldown = fill } };
            go.SetActive(true);
            FrameLoop.Run(60);

            int used = 0;
            EventManager.GenericDelegate<SpecialType> onUsed = t => { if (t == SpecialType.Overdrive) used++; };
            EventManager.OnSpecialUsed += onUsed;
            try
            {
                // A click fires Overdrive at once and fills the cooldown image to 1.
                button.OnPointerClick(null);
                Assert.Equal(1, used);
                Assert.Equal(1f, fill.fillAmount);

                // After 300 more frames a click is still refused, because the cooldown has not run
                // out.
                FrameLoop.Run(30 * 10);
                button.OnPointerClick(null);
                Assert.Equal(1, used);

                // After 180 more frames, 480 since the first use, a click fires the special again.
                FrameLoop.Run(30 * 6);
                button.OnPointerClick(null);
                Assert.Equal(2, used);
            }
            finally
            {
                EventManager.OnSpecialUsed -= onUsed;
            }
        }
    }
}
