/*
 * Checks the battle controls. The input manager turns sail, steering, brake and tilt input into
 * EventManager events, and the compass buttons turn the camera and switch the active firing side.
 * The control picker and the in-battle toggle store the chosen scheme in the account. BattlePlayer
 * assembles the player ship as a battle scene would hold it, with its database entry, gun slots,
 * ShipInfo and firing cones, and it is internal so other tests can reuse it. Components go on
 * inactive objects and are switched on only after their fields are set.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace WelbeVel.Tests
{
    public class J17_ShipControl_Tests : ShipsGameTest
    {
        [Fact]
        public void SailsAndSteeringButtonsBecomeThePublishedShipInputs()
        {
            var layoutA = new GameObject("ButtonsLayout");
            var layoutB = new GameObject("WheelLayout");
            var go = new GameObject("Input");
            go.SetActive(false);
            InputManagerBase input = go.AddComponent<InputManagerBase>();
            input.ThrottleControls = new[] { layoutA, layoutB };
            input.TiltSpeedX = 2f;
            go.SetActive(true);

            // Throttle, steer and brake start at -1, so a published 0 can be told apart from no
            // event at all.
            float throttle = -1f, steer = -1f, brake = -1f, tiltX = 0f;
            EventManager.GenericDelegate<float> onThrottle = v => throttle = v;
            EventManager.GenericDelegate<float> onSteer = v => steer = v;
            EventManager.GenericDelegate<float> onBrake = v => brake = v;
            EventManager.GenericDelegate<float> onTilt = v => tiltX = v;
            EventManager.OnThrottleInputChanged += onThrottle;
            EventManager.OnSteeringInputChanged += onSteer;
            EventManager.OnBrakeInputChanged += onBrake;
            EventManager.OnXAccelerationChanged += onTilt;
            try
            {
                // Exactly one control layout shows: the one saved in the account.
                Assert.NotEqual(layoutA.activeSelf, layoutB.activeSelf);

                // Each raised sail gives half throttle: one sail gives 0.5 and both give 1.
                // Lowering them steps back to 0.5 and then 0. Each FrameLoop.Step lets a frame
                // pass so the new value is published.
                input.Sail1Toggle(true);
                FrameLoop.Step();
                Assert.Equal(0.5f, throttle);
                input.Sail2Toggle(true);
                FrameLoop.Step();
                Assert.Equal(1f, throttle);
                input.Sail1Toggle(false);
                FrameLoop.Step();
                Assert.Equal(0.5f, throttle);
                input.Sail2Toggle(false);
                FrameLoop.Step();
                Assert.Equal(0f, throttle);
                // The throttle button with no sail raised gives full throttle while it is held.
                input.ToggleThrottle(true);
                FrameLoop.Step();
                Assert.Equal(1f, throttle);
                input.ToggleThrottle(false);
                FrameLoop.Step();
                Assert.Equal(0f, throttle);

                // Right counts as +1 and left as -1, so right alone gives 1, both give 0, and left
                // alone gives -1.
                input.ToggleRight(true);
                FrameLoop.Step();
                Assert.Equal(1f, steer);
                input.ToggleLeft(true);
                FrameLoop.Step();
                Assert.Equal(0f, steer);
                input.ToggleRight(false);
                FrameLoop.Step();
                Assert.Equal(-1f, steer);

                input.ToggleBrake(true);
                // With the brake held, a simulated acceleration of 0.9 on x and TiltSpeedX set to
                // 2, the test expects brake 1 and a published tilt between 1.41 and 1.42.
                InputSimulation.SetAcceleration(new Vector3(0.9f, 0.9f, 0f));
                FrameLoop.Step();
                Assert.Equal(1f, brake);
                Assert.InRange(tiltX, 1.41f, 1.42f);

                // Turning the controls off releases everything the ship was told.
                input.Sail1Toggle(true);
                FrameLoop.Step();
                // Turning the input object off publishes 0 for throttle, steer and brake at once,
                // without waiting for another frame.
                go.SetActive(false);
                Assert.Equal(0f, throttle);
                Assert.Equal(0f, steer);
                Assert.Equal(0f, brake);
            }
            finally
            {
                EventManager.OnThrottleInputChanged -= onThrottle;
                EventManager.OnSteeringInputChanged -= onSteer;
                EventManager.OnBrakeInputChanged -= onBrake;
                EventManager.OnXAccelerationChanged -= onTilt;
                // The static events and the simulated acceleration are reset so they do not carry
                // over into other tests.
                InputSimulation.SetAcceleration(Vector3.zero);
            }
        }

        /// <summary>
        /// The battle's player as the scene and the Database hold it: a sloop with guns on both broadsides whose
        /// ShipInfo carries the firing cones, zoom 80.
        /// </summary>
        internal static Player BattlePlayer()
        {
            PlayerShipData data = ShipsWorld.Ship("Sloop");
            data.GunSlots = new List<PlayerShipData.GunSlot>
            {
                new PlayerShipData.GunSlot { SlotType = SlotType.Left }, new PlayerShipData.GunSlot { SlotType = SlotType.Right }
            };
            Database db = ShipsWorld.Database(ShipsWorld.GlobalStats(), data);
            db.Guns.Add(new Database.Gun { ID = "DeckCannon" });
            // Points the account at the Sloop entry that was put into the database above.
            WelbeVel.Singleton<Account>.Instance.CurrentShipId.Property = "Sloop";

            var info = new GameObject("ShipInfo");
            info.transform.SetParent(db.Ships[0].Prefab.transform);
            ShipInfo shipInfo = info.AddComponent<ShipInfo>();
            shipInfo.zoomDistance = 80;
            // Empty flag and animator arrays, and a material with no shader, give ShipInfo and the
            // cones non-null fields to work with.
            shipInfo.Flags = new GameObject[0];
            shipInfo.SailAnim = new Animator[0];
            var cones = new GameObject("FiringCones");
            cones.transform.SetParent(info.transform);
            FiringConeFx fx = shipInfo.FiringConeFx = cones.AddComponent<FiringConeFx>();
            fx.ConeMaterial = new Material((Shader)null);
            fx.FrontTrigger = ShipsWorld.Cone(cones, "Front");
            fx.BackTrigger = ShipsWorld.Cone(cones, "Back");
            fx.LeftTrigger = ShipsWorld.Cone(cones, "Left");
            fx.RightTrigger = ShipsWorld.Cone(cones, "Right");
            // Each cone's visible object is its trigger's own GameObject, so activeSelf on it
            // shows which side is active.
            fx.FrontCone = fx.FrontTrigger.gameObject;
            fx.BackCone = fx.BackTrigger.gameObject;
            fx.LeftCone = fx.LeftTrigger.gameObject;
            fx.RightCone = fx.RightTrigger.gameObject;

            // The Player object is built inactive, and its health and mortar components are added
            // first, so all of them exist when Player wakes on activation.
            var go = new GameObject("Player");
            go.SetActive(false);
            go.AddComponent<PlayerHealth>();
            var mortar = new GameObject("Mortar");
            // The mortar object stays inactive and is handed to MortarFireable through _mortar.
            mortar.SetActive(false);
            mortar.AddComponent<Mortar>();
            go.AddComponent<MortarFireable>()._mortar = mortar;
            Player player = go.AddComponent<Player>();
            player.MainFire = new AudioClip[1];
            player.ShipObject = new GameObject("Hull").transform;
            player.BankCurve = new AnimationCurve();
            go.SetActive(true);
            return player;
        }

        [Fact]
        public void CompassTurnsAndZoomsTheCameraAndTheSideThatFiresFollows()
        {
            // The MainCamera tag lets Unity's main-camera lookup find this object once its Camera
            // component is added.
            var cam = new GameObject("GameCamera") { tag = "MainCamera" }.AddComponent<GameCamera>();
            cam.gameObject.AddComponent<Camera>();
            Player player = BattlePlayer();
            player.transform.eulerAngles = new Vector3(0f, 30f, 0f);
            // After three frames the camera sits at the ShipInfo zoom distance of 80, and the left
            // cone is the one shown.
            FrameLoop.Run(3);
            FiringConeFx cones = player.GetComponentInChildren<FiringConeFx>();
            Assert.Equal(80f, Vector3.Distance(cam.transform.position, player.transform.position), 2);
            Assert.True(cones.LeftCone.activeSelf);

            var compass = new GameObject("QuickTurn");
            compass.SetActive(false);
            QuickTurn quickTurn = compass.AddComponent<QuickTurn>();
            // Four yaw offsets, one for each direction button. The buttons are indexed by
            // SlotType.
            quickTurn.Yaw = new[] { 0f, 90f, 180f, 270f };
            quickTurn.DirectionButtons = new WelbeVel.UI.UIButton[4];
            for (int i = 0; i < 4; i++)
            {
                quickTurn.DirectionButtons[i] = new GameObject("Direction").AddComponent<WelbeVel.UI.UIButton>();
                quickTurn.DirectionButtons[i].onClick = new UnityEngine.Events.UnityEvent(); // serialized in the scene
            }
            compass.SetActive(true);
            // The test expects the camera at yaw 120, which is the ship's 30 plus 90, with the
            // right cone shown in place of the left.
            quickTurn.DirectionButtons[(int)SlotType.Right].onClick.Invoke();
            FrameLoop.Step();
            Assert.Equal(120f, cam.transform.eulerAngles.y, 1);
            Assert.True(cones.RightCone.activeSelf);
            Assert.False(cones.LeftCone.activeSelf);

            // The settings' control picker opens with the scheme picked before.
            ControlPicker Picker()
            {
                var go = new GameObject("ControlPicker");
                go.SetActive(false);
                ControlPicker picker = go.AddComponent<ControlPicker>();
                picker.buttonText = go.AddComponent<UnityEngine.UI.Text>();
                go.SetActive(true);
                // One frame lets the picker's start-up code fill buttonText from the saved scheme.
                FrameLoop.Step();
                return picker;
            }
            // Switching on one picker and then reading a new one shows that the choice is stored
            // in the account, not kept in the picker.
            Picker().SwitchControls();
            Assert.Equal("Tilt", Picker().buttonText.text);
        }

        [Fact]
        public void ControlToggle_GoesFromArrowsToButtonsAndBack()
        {
            Account account = Account.Instance;
            var buttons = new GameObject("ButtonsLayout");
            var arrows = new GameObject("ArrowsLayout");
            var go = new GameObject("Input");
            go.SetActive(false);
            InputManager input = go.AddComponent<InputManager>(); // the battle HUD's serialized references
            input.ThrottleControls = new[] { buttons, arrows, new GameObject("WheelLayout") };
            input.LootButton = new GameObject("Loot").AddComponent<WelbeVel.UI.UIButton>();
            input.Cooldown = go.AddComponent<UnityEngine.UI.Image>();
            input.ControlToggleBtn = new GameObject("Toggle").AddComponent<WelbeVel.UI.UIButton>();
            go.SetActive(true);
            // The scheme is set after activation, and the input object responds by showing the
            // arrows layout.
            EventManager.SetMovementControl((int)ThrottleType.Arrows); // picked in the settings
            Assert.True(arrows.activeSelf);

            // Each press flips between Arrows and Buttons, stores the choice in
            // Account.MovementControls, and shows only the matching layout.
            input.ControlToggleBtn.onClick.Invoke();
            Assert.Equal(ThrottleType.Buttons, account.MovementControls);
            Assert.True(buttons.activeSelf);
            Assert.False(arrows.activeSelf);

            input.ControlToggleBtn.onClick.Invoke();
            Assert.Equal(ThrottleType.Arrows, account.MovementControls);
            Assert.True(arrows.activeSelf);
        }
    }
}
