/*
 * Tests a tutorial manager: a helper builds it inactive with one step for each time scale given,
 * then activates it. The first test resumes at a step index saved in PlayerPrefs, checks that only
 * that step is shown and sets its time scale, then closes and completes it. The second test counts
 * change events to show that opening an unknown step or the step already open changes nothing.
 */
using UnityEngine;
using WelbeVel.Tutorial;
using Xunit;

namespace WelbeVel.Tests
{
    public class J34_Tutorial_Tests : GameTest
    {
        /// <summary>
        /// Fields are set while the object is inactive, so the startup run on activation already
        /// sees the menus and the empty startup menu; each step gets its own RectTransform holder,
        /// so Manager(1f, 0.25f) yields "Step0" at scale 1 and "Step1" at 0.25.
        /// </summary>
        private static TutorialManager Manager(params float[] timeScales)
        {
            var go = new GameObject("Tutorial");
            go.SetActive(false);
            var manager = go.AddComponent<TutorialManager>();
            manager.StartupMenu = string.Empty;
            manager.Menus = new TutorialInfo[timeScales.Length];
            for (int i = 0; i < timeScales.Length; i++)
            {
                var holder = new GameObject("Step" + i).AddComponent<RectTransform>();
                manager.Menus[i] = new TutorialInfo { Id = "Step" + i, Holder = holder, TimeScale = timeScales[i] };
            }
            go.SetActive(true);
            return manager;
        }

        [Fact]
        public void TheTutorialResumesAtTheSavedStepAndEachCompletedStepIsSaved()
        {
            // A saved index of 2 makes the third step, at scale 0.5, the one expected after the
            // first frame.
            PlayerPrefs.SetInt("TutorialIndex", 2);
            var manager = Manager(1f, 1f, 0.5f, 1f);
            Assert.All(manager.Menus, m => Assert.False(m.Holder.gameObject.activeSelf));

            // No holder is active right after activation; the saved step opens only once a frame
            // has run.
            FrameLoop.Step();
            Assert.Same(manager.Menus[2], manager.currentMenu);
            Assert.True(manager.Menus[2].Holder.gameObject.activeSelf);
            Assert.False(manager.Menus[0].Holder.gameObject.activeSelf);
            Assert.Equal(0.5f, Time.timeScale);

            manager.CloseMenu("Step2");
            Assert.False(manager.Menus[2].Holder.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // Completing while the step at index 2 is current stores 2 + 1 = 3 as the index to
            // resume from.
            manager.CompleteAndLoadHub();
            Assert.Equal(3, PlayerPrefs.GetInt("TutorialIndex", 0));
        }

        [Fact]
        public void UnknownOrRepeatedStepsChangeNothing()
        {
            var manager = Manager(1f, 0.25f);
            FrameLoop.Step();
            Assert.Same(manager.Menus[0], manager.currentMenu);

            int changes = 0;
            // From here, each change of the current step adds one to the count.
            manager.OnMenuChanged += m => changes++;
            Assert.Null(manager.OpenMenu("NoSuchStep"));
            // Reopening the step that is already current returns it but raises no event.
            Assert.Same(manager.Menus[0], manager.OpenMenu("Step0"));
            Assert.Equal(0, changes);

            Assert.Same(manager.Menus[1], manager.OpenMenu("Step1"));
            Assert.Equal(1, changes);
            Assert.Equal(0.25f, Time.timeScale);
        }
    }
}
