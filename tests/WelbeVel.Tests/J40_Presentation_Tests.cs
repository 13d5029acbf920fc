/*
 * Checks that projectiles requested through EventManager come from a SpawnPool and are recycled.
 * The Pool helper names each pool while its object is inactive, so the name is in place before the
 * pool starts up. The test creates the SpawnManager the same way and then steps one frame.
 */
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace WelbeVel.Tests
{
    public class J40_Presentation_Tests : GameTest
    {
        private static void Pool(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.AddComponent<SpawnPool>().poolName = name;
            go.SetActive(true);
        }

        [Fact]
        public void ProjectilesComeFromThePoolAndAreRecycled()
        {
            // Both pools exist before the SpawnManager is activated.
            Pool("Projectiles");
            Pool("Ships");
            var go = new GameObject("SpawnManager");
            go.SetActive(false);
            go.AddComponent<SpawnManager>();
            go.SetActive(true);
            // Advances one frame so the manager's first-frame setup has run before any request.
            FrameLoop.Step();

            var shellPrefab = new GameObject("Shell").transform;

            Transform first = EventManager.RequestSpawnProjectile(shellPrefab);
            Assert.NotNull(first);
            // The request returns a new instance, not the prefab passed in.
            Assert.NotSame(shellPrefab, first);
            Assert.True(first.gameObject.activeSelf);

            EventManager.DespawnProjectile(first);
            Assert.False(first.gameObject.activeSelf);
            // A second despawn of the same shell, or of one the pool never gave out, is ignored.
            EventManager.DespawnProjectile(first);
            EventManager.DespawnProjectile(shellPrefab);
            Assert.True(shellPrefab.gameObject.activeSelf);

            Transform second = EventManager.RequestSpawnProjectile(shellPrefab);
            Transform third = EventManager.RequestSpawnProjectile(shellPrefab);
            // The despawned shell is handed out again first. The third request finds no idle
            // shell, so it gets another instance.
            Assert.Same(first, second);
            Assert.True(second.gameObject.activeSelf);
            Assert.NotSame(second, third);
        }
    }
}
