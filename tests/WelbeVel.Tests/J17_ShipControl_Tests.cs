using UnityEngine;
using Xunit;

namespace WelbeVel.Tests
{
    public class J17_ShipControl_Tests : GameTest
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
                InputSimulation.SetAcceleration(new Vector3(0.9f, 0.9f, 0f));
                FrameLoop.Step();
                Assert.Equal(1f, brake);
                Assert.InRange(tiltX, 1.41f, 1.42f);

                // Turning the controls off releases everything the ship was told.
                input.Sail1Toggle(true);
                FrameLoop.Step();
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
                InputSimulation.SetAcceleration(Vector3.zero);
            }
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
            EventManager.SetMovementControl((int)ThrottleType.Arrows); // picked in the settings
            Assert.True(arrows.activeSelf);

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
