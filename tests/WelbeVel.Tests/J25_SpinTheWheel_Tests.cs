/*
 * Tests how spin rewards reach the spin wheels. Free spins are stored under SpinTheWheel_SpinCount
 * and paid spins under SpinTheWheel_IAPSpins, both read with a default of 2. When a wheel
 * component exists, its live SpinCount changes along with the stored value. DailySpinReward
 * finishes its callback only after frames pass, while PushFreeSpinReward finishes at once.
 */
using UnityEngine;
using WelbeVel.MiniGames.Treasury;
using WelbeVel.PushNotificationRewards;
using WelbeVel.SpinTheWheel;
using Xunit;

namespace WelbeVel.Tests
{
    public class J25_SpinTheWheel_Tests : GameTest
    {
        public J25_SpinTheWheel_Tests()
        {
            // The saved values are cached in memory across tests: start this job's keys empty.
            SecurePlayerPrefs.DeleteKey("SpinTheWheel_SpinCount");
            // Both keys are cleared before each test, so GetInt falls back to its default of 2.
            SecurePlayerPrefs.DeleteKey("SpinTheWheel_IAPSpins");
        }

        private static T Make<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            return go.AddComponent<T>();
        }

        [Fact]
        public void DailySpinReward_AddsSpinsToTheWheelOrTheStoredCountThenCompletes()
        {
            var reward = ScriptableObject.CreateInstance<DailySpinReward>();
            int completed = 0;

            // No wheel in the scene: the stored count starts from the wheel's two free spins.
            reward.ClaimReward(Vector3.zero, 3, string.Empty, () => completed++);
            // No wheel exists, so 2 + 3 = 5 is stored.
            Assert.Equal(5, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2));

            // With the wheel open, its live count goes up and is saved.
            var wheel = Make<DailySpin>("Wheel");
            int spinsUsed = 0;
            System.Action<DailySpin> onSpin = w => spinsUsed++;
            DailySpin.OnSpin += onSpin;
            try
            {
                reward.ClaimReward(Vector3.zero, 2, string.Empty, () => completed++);
                // The open wheel goes from 5 to 7, and the stored value matches.
                Assert.Equal(7, wheel.SpinCount);
                Assert.Equal(7, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2));
                // Adding spins does not raise OnSpin, so no spin is counted as used.
                Assert.Equal(0, spinsUsed);
            }
            finally
            {
                DailySpin.OnSpin -= onSpin;
            }

            // Neither completion callback has run yet. Both run within 100 frames.
            Assert.Equal(0, completed);
            Assert.True(FrameLoop.RunUntil(() => completed == 2, 100));
        }

        [Theory]
        [InlineData("4", 6)]
        [InlineData("-3", 5)]
        [InlineData("0", 12)]
        [InlineData("lots", 12)]
        public void PushFreeSpin_AddsTheValueOrTenAndTheOpenWheelShowsIt(string value, int expected)
        {
            var notification = Make<SpinWheelNotification>("SpinNotification");
            notification.SpinTheWheelObject = Make<DailySpin>("Wheel");
            var reward = ScriptableObject.CreateInstance<PushFreeSpinReward>();
            bool done = false;

            // Cases from the data: "4" gives 2 + 4 = 6, "0" and the unparsable "lots" give 2 + 10
            // = 12, and "-3" gives 5.
            reward.ClaimReward(Vector3.zero, value, string.Empty, () => done = true);

            // This reward completes at once, unlike DailySpinReward.
            Assert.True(done);
            Assert.Equal(expected, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2));
            Assert.Equal(expected, notification.SpinTheWheelObject.SpinCount);
        }

        [Fact]
        public void PaidSpins_AreCountedApartFromFreeSpins()
        {
            var paidWheel = Make<PaidSpin>("PaidWheel");
            int free = SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2);

            ScriptableObject.CreateInstance<PushPaidSpinReward>().ClaimReward(Vector3.zero, "3");
            var chestSpins = ScriptableObject.CreateInstance<PaidSpinTreasure>();
            // AssignValue rolls 1 to 3 spins, and GetTreasury adds them to the paid count.
            int rolled = chestSpins.AssignValue(0);
            chestSpins.GetTreasury();

            Assert.InRange(rolled, 1, 3);
            // The default 2, plus 3 from the push, plus the rolled amount, all go to the paid
            // count. The free count stays unchanged.
            Assert.Equal(2 + 3 + rolled, SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 2));
            Assert.Equal(2 + 3 + rolled, paidWheel.SpinCount);
            Assert.Equal(free, SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2));
        }
    }
}
