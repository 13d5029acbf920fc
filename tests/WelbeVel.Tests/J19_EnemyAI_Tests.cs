using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Xunit;

namespace WelbeVel.Tests
{
    public class J19_EnemyAI_Tests : GameTest
    {
        /// <summary>Notes when the tree reaches it (the task after the wait).</summary>
        private class Reached : Action
        {
            public float At = -1f;

            public override void OnStart()
            {
                At = Time.time;
            }
        }

        // Below the minimum level the wait fails at once and the rest of the branch never runs;
        // above it the wait shrinks from 15 s toward 4 s as the level nears the maximum.
        [Theory]
        [InlineData(5, -1f)]
        [InlineData(10, 15f)]
        [InlineData(40, 4f)]
        public void EnemyLevelSetsHowLongTheTreeWaits(int level, float expectedWait)
        {
            var ship = new GameObject("EnemyShip");
            ship.SetActive(false);
            Enemy enemy = ship.AddComponent<Enemy>();
            enemy.enabled = false;
            enemy.Level = level;
            var brain = new GameObject("AI");
            brain.transform.SetParent(ship.transform);
            BehaviorTree tree = brain.AddComponent<BehaviorTree>();
            var wait = new LevelBasedWait { maxLevel = 20 };
            var next = new Reached();
            tree.RootTasks = new List<Task> { wait, next };
            ship.SetActive(true);

            FrameLoop.Run(30 * 20);

            if (expectedWait < 0f)
            {
                Assert.Equal(-1f, next.At);
            }
            else
            {
                Assert.InRange(next.At, expectedWait, expectedWait + 0.1f);
            }
        }

        [Fact]
        public void ASunkEnemy_RaisesEnemyRemovedWithItsShip()
        {
            var ship = new GameObject("EnemyShip");
            ship.SetActive(false);
            var health = ship.AddComponent<Health>();
            ship.AddComponent<Death>();
            ship.AddComponent<UnityEngine.AI.NavMeshAgent>();
            ship.AddComponent<Enemy>().enabled = false;
            ship.SetActive(true);
            FrameLoop.Step();
            Transform shipTransform = ship.transform;
            Transform removed = null;
            EventManager.GenericDelegate<Transform> onRemoved = t => removed = t;
            EventManager.OnEnemyRemoved += onRemoved;
            try
            {
                health.TakeDamage(health.StartHealth, ProjectileType.Cannonball, Vector3.zero, null);
                FrameLoop.Step();
            }
            finally
            {
                EventManager.OnEnemyRemoved -= onRemoved;
            }

            Assert.True(ship == null);
            Assert.Same(shipTransform, removed);
        }
    }
}
