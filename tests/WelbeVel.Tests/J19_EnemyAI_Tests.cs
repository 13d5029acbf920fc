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
        public void AttackForward_AgentHeadsForWhereItsTargetWillBe()
        {
            var player = new GameObject("Player");
            player.transform.position = new Vector3(200f, 0f, 0f);
            player.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
            var ship = new GameObject("EnemyShip");
            ship.SetActive(false);
            var agent = ship.AddComponent<UnityEngine.AI.NavMeshAgent>();
            agent.speed = 0f;
            var attack = new BehaviorDesigner.Runtime.Tasks.Movement.AttackForward
            {
                Target = new SharedGameObject { Value = player },
                StopRunningAfter = new SharedFloat { Value = 30f },
            };
            ship.AddComponent<BehaviorTree>().RootTasks = new List<Task> { attack };
            ship.SetActive(true);

            FrameLoop.Run(3);

            Vector3[] corners = agent.path.corners;
            Assert.Equal(new Vector3(200f, 0f, 50f), corners[corners.Length - 1]); // 5 s ahead of the player
        }
    }
}
