/*
 * Tests enemy AI and enemy sinking by building each ship in code and stepping frames with
 * FrameLoop. Every ship is built inactive, given its components and fields, and only then
 * activated, so its start-up code sees the finished setup. The tests check four things: how long a
 * level-based wait holds a behavior tree, that a sunk ship is destroyed and reported, that
 * AttackForward steers toward the target's future position, and that guns stay active after a
 * non-lethal hit but are switched off on sinking. Static EventManager handlers are removed in
 * finally blocks, and Database.Instance lists are overwritten for the test.
 */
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
            /// <summary>
            /// -1 is the "never reached" mark that the failing-wait case asserts on.
            /// </summary>
            public float At = -1f;

            public override void OnStart()
            {
                // Records the time this task started, which is the moment the wait before it
                // finished.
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
            // Components added to an inactive GameObject run their start-up only when it is
            // activated, so Level and the tree are set before anything reads them.
            ship.SetActive(false);
            Enemy enemy = ship.AddComponent<Enemy>();
            enemy.enabled = false;
            enemy.Level = level;
            var brain = new GameObject("AI");
            // The tree lives on a child of the ship, so the wait has to read the level from the
            // parent Enemy.
            brain.transform.SetParent(ship.transform);
            BehaviorTree tree = brain.AddComponent<BehaviorTree>();
            // With maxLevel 20, level 10 expects a 15 s wait and level 40, which is past the
            // maximum, expects the 4 s floor. Level 5 expects no wait at all, because the task
            // never runs.
            var wait = new LevelBasedWait { maxLevel = 20 };
            var next = new Reached();
            // Root tasks run in list order: the wait first, then Reached, which stamps the time.
            tree.RootTasks = new List<Task> { wait, next };
            ship.SetActive(true);

            // Enough frames to pass the longest expected wait of 15 s.
            FrameLoop.Run(30 * 20);

            if (expectedWait < 0f)
            {
                Assert.Equal(-1f, next.At);
            }
            else
            {
                // The 0.1 s margin allows for the wait ending on a frame boundary.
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
            // One step lets the components start before damage is dealt.
            FrameLoop.Step();
            // The transform is kept before sinking, because the destroyed ship can no longer be
            // read afterwards.
            Transform shipTransform = ship.transform;
            Transform removed = null;
            EventManager.GenericDelegate<Transform> onRemoved = t => removed = t;
            EventManager.OnEnemyRemoved += onRemoved;
            try
            {
                // Damage equal to StartHealth is exactly lethal.
                health.TakeDamage(health.StartHealth, ProjectileType.Cannonball, Vector3.zero, null);
                // Unity destroys objects at the end of a frame, so a step is needed before the
                // ship compares equal to null.
                FrameLoop.Step();
            }
            finally
            {
                EventManager.OnEnemyRemoved -= onRemoved;
            }

            // Uses Unity's overloaded == operator, which treats a destroyed object as null.
            Assert.True(ship == null);
            Assert.Same(shipTransform, removed);
        }

        [Fact]
        public void AttackForward_AgentHeadsForWhereItsTargetWillBe()
        {
            var player = new GameObject("Player");
            player.transform.position = new Vector3(200f, 0f, 0f);
            // The player sits at x = 200 and sails along +z at 10 units per second.
            player.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 10f);
            var ship = new GameObject("EnemyShip");
            ship.SetActive(false);
            var agent = ship.AddComponent<UnityEngine.AI.NavMeshAgent>();
            // Speed 0 keeps the ship still, so the path end reflects only the chosen destination.
            agent.speed = 0f;
            var attack = new BehaviorDesigner.Runtime.Tasks.Movement.AttackForward
            {
                Target = new SharedGameObject { Value = player },
                StopRunningAfter = new SharedFloat { Value = 30f },
            };
            ship.AddComponent<BehaviorTree>().RootTasks = new List<Task> { attack };
            ship.SetActive(true);

            FrameLoop.Run(3);

            // The last corner of the path is the destination. It is expected at x = 200, with z
            // ahead of the player by 10 × 5 = 50.
            Vector3 end = agent.path.corners[agent.path.corners.Length - 1];
            Assert.Equal(200f, end.x); // beside the player, not twice as far
            Assert.InRange(end.z - player.transform.position.z, 49f, 51f); // 5 s ahead of the sailing player
        }

        [Fact]
        public void EnemyHitOnce_StillFires_AndFallsSilentOnlyWhenSunk()
        {
            var data = ScriptableObject.CreateInstance<PlayerShipData>(); // the hull as the Database lists it
            // Two gun slots, one per side, so two EnemyFireable guns are expected on the enemy.
            data.GunSlots = new List<PlayerShipData.GunSlot> { new PlayerShipData.GunSlot { SlotType = SlotType.Left }, new PlayerShipData.GunSlot { SlotType = SlotType.Right } };
            var hull = new GameObject("Hull");
            hull.SetActive(false);
            hull.AddComponent<ShipObject>().ShipData = data;
            hull.AddComponent<ShipInfo>().MeshRenderer = hull.AddComponent<MeshRenderer>();
            // The ship entry's ID matches the Enemy's ShipType set below, which ties the enemy to
            // this hull data.
            Database.Instance.Ships = new List<Database.Ship> { new Database.Ship { ID = ShipType.Blackbeard.ToString(), Prefab = hull } };
            Database.Instance.Guns = new List<Database.Gun> { new Database.Gun { ID = "DeckCannon" } };
            Database.Instance.SettlementData = ScriptableObject.CreateInstance<WelbeVel.Quests.SettlementGlobalData>(); // a sinking's affinity
            var ship = new GameObject("EnemyShip");
            ship.SetActive(false);
            EnemyHealth health = ship.AddComponent<EnemyHealth>();
            ship.AddComponent<UnityEngine.AI.NavMeshAgent>();
            var tree = ship.AddComponent<BehaviorEventListener>(); // the tree's attack event
            ship.AddComponent<Enemy>().ShipType = ShipType.Blackbeard;
            ship.SetActive(true);
            FrameLoop.Step();
            EnemyFireable[] guns = ship.GetComponents<EnemyFireable>();
            Assert.Equal(2, guns.Length);

            // A 10-point hit is not lethal: both guns must stay enabled, and the attack event
            // keeps one handler per gun.
            health.TakeDamage(10f, ProjectileType.Cannonball, Vector3.zero, null);
            Assert.True(health.IsAlive());
            Assert.All(guns, gun => Assert.True(gun.enabled));
            Assert.Equal(2, tree.OnShipAttack.GetInvocationList().Length);

            // A 1000-point hit sinks the ship: every gun is disabled and the attack event is
            // cleared to null.
            health.TakeDamage(1000f, ProjectileType.Cannonball, Vector3.zero, null);
            Assert.All(guns, gun => Assert.False(gun.enabled));
            Assert.Null(tree.OnShipAttack);
        }

        [Fact]
        public void ShoreBatteryHitOnce_KeepsItsGunsShown_AndHidesThemOnlyWhenSunk()
        {
            var cannon = new GameObject("DeckCannon");
            cannon.AddComponent<Gun>();
            // The gun prefab carries a Gun component, so each placed gun can be found with
            // GetComponentsInChildren.
            Database.Instance.Guns = new List<Database.Gun> { new Database.Gun { ID = "DeckCannon", Prefab = cannon } };
            var data = ScriptableObject.CreateInstance<PlayerShipData>();
            data.GunSlots = new List<PlayerShipData.GunSlot>
            {
                new PlayerShipData.GunSlot { SlotType = SlotType.Left, Locations = { Vector3.zero, Vector3.forward }, YRotation = { 0f, 0f } }
            };
            var battery = new GameObject("ShoreBattery");
            battery.SetActive(false);
            battery.AddComponent<ShipInfo>().SailAnim = new[] { battery.AddComponent<Animator>(), battery.AddComponent<Animator>() };
            Health health = battery.AddComponent<Health>();
            // The GroundEnemy reads its hull through the ShipObject on the same object.
            battery.AddComponent<GroundEnemy>().shipData = battery.AddComponent<ShipObject>();
            battery.GetComponent<ShipObject>().ShipData = data;
            battery.SetActive(true);
            FrameLoop.Step();
            // includeInactive is true, so the guns are still found once they have been hidden.
            Gun[] guns = battery.GetComponentsInChildren<Gun>(true);
            Assert.Equal(2, guns.Length);

            health.TakeDamage(10f, ProjectileType.Cannonball, Vector3.zero, null);
            Assert.True(health.IsAlive());
            Assert.All(guns, gun => Assert.True(gun.gameObject.activeSelf));

            health.TakeDamage(1000f, ProjectileType.Cannonball, Vector3.zero, null);
            Assert.All(guns, gun => Assert.False(gun.gameObject.activeSelf));
        }
    }
}
